/*
 * Extension methods on iAccountModel find an account's avatar file on disk and set the model's
 * public avatar path. SetAvatarPath builds on GetAvatarFileInfo. It takes the stored file, asks
 * for a square JPEG thumbnail at the configured default size, and turns that thumbnail path into a
 * URL through the request's IUrlHelper.
 */
using System.IO;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Mimetype;
using QuaraNo.Common.Imaging;
using QuaraNo.Common.IO;
using QuaraNo.Common.Mimetypes;
using QuaraNo.Cms.Media;

namespace QuaraNo.Cms.Account
{
    public static class SimpleAccountModelExtensions
    {
        public static FileInfo GetAvatarFileInfo(this iAccountModel model, CmsApplicationInfo applicationInfo)
        {
            // The path is the private avatar folder, then a folder named by the account Id, then
            // avatar.jpg, joined by PathHelpers.Normalize. A FileInfo can be built whether or not
            // that file exists.
            return new FileInfo(PathHelpers.Normalize(applicationInfo.AvatarPrivatePath, model.Id.ToString(),"avatar.jpg"));
        }

        public static void SetAvatarPath(this iAccountModel model, CmsRequestContext requestContext)
        {
            // Equals compares boxed values, so anything but a true HasAvatar clears the path,
            // including null if the property is nullable.
            if (!Equals(model.HasAvatar,true))
            {
                model.AvatarVirtualPath = null;
                return;
            }

            var url = requestContext.GetService<Microsoft.AspNetCore.Mvc.IUrlHelper>();
            var defaultAvatarSize = requestContext.Settings().DefaultAvatarSize;
            var fi = model.GetAvatarFileInfo(requestContext.ApplicationInfo());
            // Width and height are both the default avatar size. For a size of 100, a 100 by 100
            // thumbnail is requested.
            var fiTh=fi.Thumbnail(Image.Jpg, ThumbnailScaling.IncreaseWidthToHeigth, defaultAvatarSize, defaultAvatarSize);            
            model.AvatarVirtualPath = url.Content(fiTh);
        }
    }
}
