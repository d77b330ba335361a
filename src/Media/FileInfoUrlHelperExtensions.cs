/*
 * Turns files on disk into public URLs for views. The Thumbnail overloads ask the request's
 * MediaHelper for a thumbnail file and pass it to Content, which maps it through GetVirtualPath
 * and then IUrlHelper.Content. Every lookup goes through RequestContext, which resolves
 * CmsRequestContext from the current request's service provider. GetVirtualPath maps a path under
 * the public cache to the cache's virtual path and a path under the web root to "~", escaping each
 * path segment.
 */
using System;
using System.IO;
using Microsoft.AspNetCore.Mvc;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Entities;
using QuaraNo.Cms.Exceptions;
using QuaraNo.Cms.Extensions.RequestContext;
using QuaraNo.Common.Imaging;
using QuaraNo.Common.Mimetypes;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;

namespace QuaraNo.Cms.Media;

public static class FileInfoUrlHelperExtensions
{
    /// <summary>
    /// The default thumbnail is a 350 by 350 JPEG, cropped to fill the box.
    /// </summary>
    public static string Thumbnail(this IUrlHelper urlHelper, MediaEntity media)
    {
        return urlHelper.Thumbnail(media, Image.Jpg, ThumbnailScaling.Crop, 350, 350);
    }

    public static string Thumbnail(this IUrlHelper urlHelper, MediaEntity media, FileType overrideFileType,
        ThumbnailScaling scaling, int x, int y)
    {
        MediaHelper mediaHelper = urlHelper.RequestContext().MediaHelper();
        FileInfo fileInfo = mediaHelper.Thumbnail(media, overrideFileType, scaling, x, y);
        return urlHelper.Content(fileInfo);
    }
    public static CmsRequestContext RequestContext(this IUrlHelper urlHelper)
    {
        return urlHelper.ActionContext.HttpContext.RequestServices.GetService<CmsRequestContext>();
    }
    public static MediaHelper MediaHelper(this IUrlHelper urlHelper)
    {
        return urlHelper.RequestContext().MediaHelper();
    }

    public static string Content(this IUrlHelper urlhelper, FileInfo fileinfo)
    {
        // A null file gives a null URL rather than an exception.
        if (fileinfo == null)
            return null;
        CmsApplicationInfo info = urlhelper.RequestContext().ApplicationInfo();
        return urlhelper.Content(fileinfo.GetVirtualPath(info));
    }

    /// <summary>
    /// Marked as an error, so any call to it fails to compile. It read the application info from a
    /// static instance instead of from the request.
    /// </summary>
    [Obsolete("Use GetVirtualPath(CmsApplicationInfo) instead", true)]
    public static string GetVirtualPath(this FileInfo fileInfo)
    {
        var applicationInfo = CmsApplicationInfo.Instance;
        return GetVirtualPath(fileInfo, applicationInfo);
    }
    public static string GetVirtualPath(this FileInfo fileInfo, CmsApplicationInfo applicationInfo)
    {
        string fullname = fileInfo.FullName;
        string path;
        // Adding one separator to the trimmed root stops a sibling folder, such as "/srv/cache2",
        // from matching "/srv/cache".
        if (fullname.StartsWith(Path.TrimEndingDirectorySeparator(applicationInfo.PublicCachePath) + Path.DirectorySeparatorChar))
        {
            fullname = fullname.Substring(applicationInfo.PublicCachePath.Length);
            path = applicationInfo.PublicCacheVirtualPath;
        }
        else if (applicationInfo.WebRootPath != null && fullname.StartsWith(applicationInfo.WebRootPath))
        {
            fullname = fullname.Substring(applicationInfo.WebRootPath.Length);
            path = "~";
        }
        else
        {
            // Files outside both roots (a site without a web root has only the cache) have no public URL.
            return null;
        }

        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        builder.Append(path);
        // Example: with cache "/srv/cache" and virtual path "/media", the file "/srv/cache/x
        // y.jpg" leaves the remainder "/x y.jpg". Its leading empty segment is skipped, which
        // gives "/media/x%20y.jpg".
        foreach (string part in fullname.Split(Path.DirectorySeparatorChar))
        {
            if (!string.IsNullOrEmpty(part))
            {
                builder.Append("/").Append(Uri.EscapeDataString(part));
            }
        }

        return builder.ToString();
    }
}
