/*
 * Concrete asset containers, one per asset kind, joining the shared RequiredAssetContainer
 * behaviour to a kind-specific interface that request storage uses as its key.
 */
using QuaraNo.Cms.Html;
using QuaraNo.Cms.Session;
using QuaraNo.Common.Encryption;
using QuaraNo.Common.Mimetypes;

namespace QuaraNo.Cms
{
    public class ClientModulePathContainer : RequiredAssetContainer, ClientModuleRequiredAssetContainer
    {
    }

    public class ScriptPathContainer : RequiredAssetContainer, ScriptRequiredAssetContainer
    {
    }

    public class CssPathContainer : RequiredAssetContainer, CssRequiredAssetContainer
    {
    }
}
