/*
 * Serves per-domain icons. Each domain's uploaded image is stored as a PNG under private storage
 * at domain/icon/<id>/icon.png, and favicon and PNG thumbnail URLs are derived from it. GetCache
 * fills a dictionary from domain id to those URLs through a cache slot that depends on the domain
 * table's DateModified field. The request-context extension fetches the current domain's entry
 * through the context's Storage. Save and Delete change the IconSet flag and DateModified in a
 * transaction, write or remove the file, and return the model re-read by GetDomainIconModel.
 */
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using QuaraNo.Cms.Account;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Entities;
using QuaraNo.Cms.Media;
using QuaraNo.Cms.Mimetype;
using QuaraNo.Common.Imaging;
using QuaraNo.Common.IO;
using QuaraNo.Common.Mimetypes;
using QuaraNo.Orm;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Domain
{
    public static class CmsRequestContextDomainIconServiceExtensions
    {
        /// <summary>
        /// The factory passed to Storage resolves the service and looks up the icons for the
        /// request's own domain.
        /// </summary>
        public static CmsDomainIconService.ViewIconsModel GetIconsForDomainFromCache(this CmsRequestContext requestContext)
        {
            return requestContext.Storage<CmsDomainIconService.ViewIconsModel>(
              () =>
              {
                  return
                    requestContext.GetService<CmsDomainIconService>().GetIconsForDomainFromCache(requestContext);
              });
        }
    }


    public class CmsDomainIconService
    {
        public readonly CmsApplicationInfo ApplicationInfo;
        /// <summary>
        /// Save and Delete both set DateModified, which is the field listed as this cache's
        /// dependency.
        /// </summary>
        protected CacheMethodOutput<Dictionary<uint, ViewIconsModel>> _cache = new CacheMethodOutput<Dictionary<uint, ViewIconsModel>>
        {
            Dependencies = new System.Collections.Generic.List<iEntityField> { DomainFields.DateModified }
        };


        /// <summary>
        /// URLs for one domain plus the stored source file. Favicon is a 16x16 icon-format image;
        /// the others are PNGs at the size in their name.
        /// </summary>
        public class ViewIconsModel
        {
            public FileInfo IconFile { get; set; }
            public string Favicon { get; set; }
            public string Icon16 { get; set; }
            public string Icon32 { get; set; }
            public string Icon180 { get; set; }
        }

        public const ThumbnailScaling DefaultStorageScaling = ThumbnailScaling.FittingWidthHeight;
        public const ImageGravity DefaultStorageGravity = ImageGravity.Undefined;
        /// <summary>
        /// Uploaded icons are stored fitted within 1024 by 1024 pixels, and every smaller size is a
        /// thumbnail of that stored file.
        /// </summary>
        public const int DefaultStorageSize = 1024;

        public CmsDomainIconService(CmsApplicationInfo applicationInfo)
        {
            this.ApplicationInfo = applicationInfo;
        }


        /// <summary>
        /// The path depends only on the domain id, so domain 7 maps to
        /// PrivateStoragePath/domain/icon/7/icon.png whether or not the file exists.
        /// </summary>
        public virtual FileInfo DomainIcon(uint fkDomain)
        {
            return PathHelpers.FileInfo(
            new[] { this.ApplicationInfo.PrivateStoragePath, "domain", "icon", fkDomain.ToString(),"icon.png" });
        }

        protected virtual Dictionary<uint, ViewIconsModel> GetCache(CmsRequestContext requestContext)
        {
            return
              _cache.GetObject(() =>
              {
                  // The UrlHelper comes from whichever request fills the cache, and the URLs built
                  // with it are stored.
                  var urlHelper = requestContext.UrlHelper();
                  using (var entityHelper = EntityHelper.Create())
                  {
                      var projection = EntityProjector<DomainIconModel>.CreateFromModel();
                      var query = new Query().SetTable(EntityFieldsBase<DomainFields>.Table).AddGroupingAndFields(projection);

                      // Every domain row is read, but only domains whose icon file exists get a
                      // key. Each of them gets all four thumbnail URLs built while the cache is
                      // filled.
                      return
                          projection.Merge(entityHelper, query).Select(m => new { Id = m.Id, IconFile = this.DomainIcon(m.Id.Value) })
                          .Where(m => m != null && m.IconFile?.Exists == true)
                          .ToDictionary(
                            k => k.Id.Value,
                            v => new ViewIconsModel
                            {
                                IconFile = v.IconFile,
                                Favicon = urlHelper.Content(v.IconFile.Thumbnail(Image.Icon, DefaultStorageScaling, DefaultStorageGravity, 16, 16)),
                                Icon16 = urlHelper.Content(v.IconFile.Thumbnail(Image.Png, DefaultStorageScaling, DefaultStorageGravity, 16, 16)),
                                Icon32 = urlHelper.Content(v.IconFile.Thumbnail(Image.Png, DefaultStorageScaling, DefaultStorageGravity, 32, 32)),
                                Icon180 = urlHelper.Content(v.IconFile.Thumbnail(Image.Png, DefaultStorageScaling, DefaultStorageGravity, 180, 180))
                            });
                   }
              });
        }

        /// <summary>
        /// Looks up the entry for the current request's domain id.
        /// </summary>
        public virtual ViewIconsModel GetIconsForDomainFromCache(CmsRequestContext requestContext)
        {
            return GetCache(requestContext).GetValue(requestContext.Domain.Id);
        }
        /// <summary>
        /// Same lookup for an explicitly given domain id.
        /// </summary>
        public virtual ViewIconsModel GetIconsForDomainFromCache(CmsRequestContext requestContext, uint fkDomain)
        {
            return GetCache(requestContext).GetValue(fkDomain);
        }

        /// <summary>
        /// Returns null instead of an empty string when the domain has no entry or no favicon URL.
        /// </summary>
        public virtual string GetAsFavicon(CmsRequestContext requestContext)
        {
            var url = GetIconsForDomainFromCache(requestContext)?.Favicon;
            if (string.IsNullOrEmpty(url))
                return null;

            return url;
        }

        /// <summary>
        /// Loads Id and IconSet for one domain and returns null if no row has that id. When IconSet
        /// is true, it attaches a 256 by 256 PNG preview of the stored icon as an upload model
        /// named icon.png.
        /// </summary>
        public virtual DomainIconModel GetDomainIconModel(EntityHelper entityHelper, IUrlHelper urlHelper, uint fkDomain)
        {
            var iconFile = DomainIcon(fkDomain);
            var projection = EntityProjector<DomainIconModel>.CreateFromModel();
            var query = new Query()
              .SetTable(EntityFieldsBase<DomainFields>.Table)
              .AddCondition(DomainFields.Id == fkDomain)
              .AddGroupingAndFields(projection);
            var model = projection.Merge(entityHelper, query).FirstOrDefault();
            if (model != null)
            {
                if (model.IconSet == true)
                {
                    var thumbnail = iconFile.Thumbnail(Image.Png, ThumbnailScaling.FittingWidthHeight, 256, 256);
                    model.Icon = new TemporaryUploadedFileModel
                    {
                        Mimetype = Image.Png.Mimetype,
                        Filename = "icon.png",
                        Thumbnail = urlHelper.Content(thumbnail)
                    };
                }
            }
            return model;
        }

        /// <summary>
        /// Acts only when the model carries an uploaded temp file key; otherwise it just re-reads
        /// the model. model.Id must be set, because .Value on a null Id throws. The commit runs
        /// only after both the row update and the resized image write have returned.
        /// </summary>
        public virtual DomainIconModel Save(CmsRequestContext requestContext, DomainIconModel model)
        {
            using (var entityHelper = EntityHelper.Create())
            {
                var useUploadedFile = model.Icon?.TempFileKey != null;
                if (useUploadedFile)
                {
                    var iconFile = DomainIcon(model.Id.Value);

                    var transaction = entityHelper.Transaction();

                    var uploadedFile = model.Icon.GetFileInfo(requestContext);
                    entityHelper.UpdateDirect(new DomainEntity
                    {
                        IconSet = true,
                        DateModified = System.DateTime.Now
                    }, DomainFields.Id == model.Id);
                    uploadedFile
                    .ResizeAndSaveAs(iconFile, Image.Png, DefaultStorageScaling, DefaultStorageGravity,
                      DefaultStorageSize, DefaultStorageSize);

                    entityHelper.Commit();
                }

                return GetDomainIconModel(entityHelper, requestContext.UrlHelper(), model.Id.Value);
            }
        }

        /// <summary>
        /// The file is checked now but deleted only after a successful commit, through
        /// OnCommitSuccesfull. Any exception from that delete is ignored, while the row is still
        /// updated to IconSet false with a new DateModified.
        /// </summary>
        public virtual DomainIconModel Delete(CmsRequestContext requestContext, DomainIconModel model)
        {
            using (var entityHelper = EntityHelper.Create())
            {

                var transaction = entityHelper.Transaction();
                var possibleIcon = DomainIcon(model.Id.Value);
                if (possibleIcon.Exists)
                {
                    entityHelper.OnCommitSuccesfull += () => { try { possibleIcon.Delete(); } catch { } };
                }
                entityHelper.UpdateDirect(new DomainEntity
                {
                    IconSet = false,
                    DateModified = System.DateTime.Now
                }, DomainFields.Id == model.Id);
                entityHelper.Commit();

                return GetDomainIconModel(entityHelper, requestContext.UrlHelper(), model.Id.Value);
            }
        }
    }
}
