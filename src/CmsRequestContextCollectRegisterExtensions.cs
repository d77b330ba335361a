/*
 * Extension methods on the per-request context that give lazily created asset containers kept in
 * request storage, service lookups and encrypted session tokens. CollectRegisteredAsset swaps the
 * three stored asset containers for collecting wrappers, runs a callback, then puts the originals
 * back. The callback can therefore see which paths were added, while those additions still reach
 * the real containers.
 */
using Microsoft.AspNetCore.Mvc;
using System;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Html;
using QuaraNo.Cms.Session;
using QuaraNo.Common.Encryption;
using QuaraNo.Common.Mimetypes;

namespace QuaraNo.Cms
{
    public static class CmsRequestContextCollectRegisterExtensions
    {
        public static void CollectRegisteredAsset(this CmsRequestContext requestContext, Action<CmsRequestContext, ICollectingRequiredAssetContainer, ICollectingRequiredAssetContainer, ICollectingRequiredAssetContainer> action)
        {
            // These calls create and store default containers when none exist yet, so each wrapper
            // always has a target to forward to.
            var clientModuleExists = requestContext.ClientModuleContainer();
            var scriptExists = requestContext.ScriptContainer();
            var cssExists = requestContext.CssContainer();

            var clientModule = new CollectClientModelPathContainer()
            {
                Container = clientModuleExists
            };
            var script = new CollectScriptPathContainer()
            {
                Container = scriptExists
            };
            var css = new CollectCssPathContainer()
            {
                Container = cssExists
            };
                
            // Storing the wrappers under the interface types means that code in the callback
            // calling ScriptContainer and the like gets the wrapper, so its additions are
            // recorded.
            requestContext.Storage<ClientModuleRequiredAssetContainer>(clientModule);
            requestContext.Storage<ScriptRequiredAssetContainer>(script);
            requestContext.Storage<CssRequiredAssetContainer>(css);

            // The callback receives the wrappers in the order script, CSS, client module, which
            // differs from the order they were built in.
            if (action != null) action(requestContext, script, css, clientModule);


            // The originals are restored after the callback returns; the wrappers keep their
            // FetchedList and stay reachable only through the references the callback got.
            requestContext.Storage<ClientModuleRequiredAssetContainer>(clientModuleExists);
            requestContext.Storage<ScriptRequiredAssetContainer>(scriptExists);
            requestContext.Storage<CssRequiredAssetContainer>(cssExists);
        }

        public static IUrlHelper UrlHelper(this CmsRequestContext requestContext)
        {
            return requestContext.GetService<IUrlHelper>();
        }

        public static ClientModuleRequiredAssetContainer ClientModuleContainer(this CmsRequestContext requestContext)
        {
            return requestContext.Storage<ClientModuleRequiredAssetContainer>(() => new ClientModulePathContainer());
        }

        public static ScriptRequiredAssetContainer ScriptContainer(this CmsRequestContext requestContext)
        {
            return requestContext.Storage<ScriptRequiredAssetContainer>(() => new ScriptPathContainer());
        }

        public static CssRequiredAssetContainer CssContainer(this CmsRequestContext requestContext)
        {
            return requestContext.Storage<CssRequiredAssetContainer>(() => new CssPathContainer());
        }

        public static ClientValidationMessages ClientValidationMessages(this CmsRequestContext requestContext)
        {
            return requestContext.Storage<ClientValidationMessages>(() => requestContext.GetService<ClientValidationMessages>());
        }

        public static bool HasClientValidationMessages(this CmsRequestContext requestContext)
        {
            // Uses the storage lookup without a factory, so this is true only after something has
            // stored the messages, for example a call to ClientValidationMessages that got a
            // non-null service.
            return requestContext.Storage<ClientValidationMessages>() != null;
        }

        public static string SessionRequestValidator(this CmsRequestContext requestContext)
        {
            var randomHelper = requestContext.GetService<RandomHelper>();
            var encryptedKey = requestContext.EncryptedKey();

            // The token holds the account id, the session id only when a session exists, and a
            // random number from RandomHelper, all encrypted with the request's key.
            var validationModel = new SessionRequestValidationModel()
            {
                A = requestContext.Account?.Id,
                I = requestContext.Session.HasSession() ? requestContext.Session.SessionId : null,
                R = randomHelper.Int32(99999)
            };
            return encryptedKey.EncryptObject(validationModel);
        }

        public static string SessionRequestRefreshToken(this CmsRequestContext requestContext)
        {
            return requestContext.EncryptedKey().EncryptObject(SessionExpiresRefreshToken.Create(requestContext));
        }

        public static CmsEvents Events(this CmsRequestContext requestContext)
        {
            return requestContext.GetService<CmsEvents>();
        }

        public static MimetypeDetectionHelper MimetypeDetectionHelper(this CmsRequestContext requestContext)
        {
            return requestContext.GetService<MimetypeDetectionHelper>();
        }

        public static MimetypeSettingsHelper MimetypeSettingsHelper(this CmsRequestContext requestContext)
        {
            return requestContext.GetService<MimetypeSettingsHelper>();
        }
    }
}
