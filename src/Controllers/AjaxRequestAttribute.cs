/*
 * Provides an action filter that throws an exception carrying the BadRequest status code when the
 * CMS settings enable Ajax header validation and the request is not an Ajax request.
 */
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Resources;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using System;

namespace QuaraNo.Cms.Controllers
{
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public class AjaxRequestAttribute : ActionFilterAttribute
    {
        /// <summary>
        /// This is static, so the settings read on the first request are reused by every instance
        /// of the attribute for the life of the process.
        /// </summary>
        private static CmsSettingsHelper _settings;

        public override void OnActionExecuting(ActionExecutingContext context)
        {
            if (_settings == null)
                _settings = context.RequestContext().Settings();

            if (_settings.AjaxHeaderValidation && !context.HttpContext.Request.IsAjaxRequest())
                throw new AjaxRequestRequiredException();

            base.OnActionExecuting(context);
        }
    }


    public class AjaxRequestRequiredException : CmsExceptionBase
    {
        public AjaxRequestRequiredException() : base(QuaraNo.Common.HttpStatusCodes.BadRequest)
        {

        }
    }
}
