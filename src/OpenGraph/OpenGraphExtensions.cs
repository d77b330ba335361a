/*
 * Builds the Open Graph data for a page request. The site owner's Facebook app id is always filled
 * in when the owner has one. When a view model is passed, the builder also adds the canonical URL,
 * the title, the type "article" and a default image file if that file exists on disk. The model is
 * created inside a factory handed to the request context's Storage call. The file also defines the
 * model itself, with minimum image size constants, and an IHttpContextAccessor whose context is
 * assigned by hand.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Html;
using QuaraNo.Cms.Extensions;

namespace QuaraNo.Cms.OpenGraph
{
    public static class OpenGraphExtensions
    {
        /// <summary>
        /// With a null model only AppId can be set, and the result carries no URL, title or image.
        /// </summary>
        public static OpenGraphModel GetGraphModel(this CmsRequestContext requestContext, Nodes.ViewNodeModel model)
        {
            return requestContext.Storage<OpenGraphModel>(() =>
            {
                OpenGraphModel v = new OpenGraphModel();


                var urlHelper = requestContext.GetService<IUrlHelper>();

                var owner = requestContext.SiteOwner();
                if (owner != null && !string.IsNullOrEmpty(owner.FacebookAppId))
                {
                    v.AppId = owner.FacebookAppId;

                }


                if (model != null)
                {
                    string s = null;
                    if (model.Node != null)
                    {
                        // A node, when present, takes priority for the canonical URL; otherwise
                        // the raw URL of the view model is canonicalised.
                        s = urlHelper.Canonical(requestContext, model.Node);

                    }
                    else
                    {
                        s = urlHelper.Canonical(requestContext, model.Url);
                    }



                    v.AppId = owner?.FacebookAppId;
                    v.Title = model?.PageTitle;
                    v.Description = model?.PageTitle;

                    // The type is fixed to "article" for every page that has a view model.
                    v.Type = "article";

                    // An empty canonical string is stored as null, so Url holds either a real
                    // address or nothing.
                    v.Url = !string.IsNullOrEmpty(s) ? s : null;

                    var defaultImage = owner.DefaultPageImage(model);

                    if (defaultImage != null)
                    {
                        // A FileInfo can describe a missing file, so the image is kept only when
                        // Exists confirms it is on disk.
                        if (defaultImage.Exists)
                        {
                            v.DefaultImageFile = defaultImage;
                        }
                    }

                }
                return v;
            });

        }
    }

    public class OpenGraphModel
    {
        public const int MinimumImageWidth = 600;
        public const int MinimumImageHeight = 315;

        /// <summary>
        /// The id that belongs to this facebook page or app.
        /// </summary>
        public string AppId { get; set; }

        public string Title { get; set; }

        public string Description { get; set; }


        public string Type { get; set; }

        public string Url { get; set; }

        public string Image { get; set; }

        public int? ImageWidth { get; set; }

        public int? ImageHeight { get; set; }

        /// <summary>
        /// IgnoreDataMember keeps this server-side FileInfo out of data-contract serialization of
        /// the model.
        /// </summary>
        [IgnoreDataMember]
        public FileInfo DefaultImageFile { get; set; }
    }
}

namespace QuaraNo.Cms.Offline
{

    /// <summary>
    /// HttpContext is a plain settable property, so code running outside the ASP.NET pipeline can
    /// supply a context directly.
    /// </summary>
    public class ManualHttpContextAccessor : IHttpContextAccessor
    {
        public HttpContext HttpContext { get; set; }
    }


}
