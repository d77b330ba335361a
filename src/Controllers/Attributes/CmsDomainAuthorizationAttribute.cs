namespace QuaraNo.Cms.Controllers.Attributes;

/// <summary>
/// Global filter that applies the request domain's authorization (IDomainEntity.FkAuthorization) to every action.
/// It ranks with Domain scope, below controller and action attributes, so an attribute on those decides first.
/// A domain without an authorization lets everyone through.
/// </summary>
public class CmsDomainAuthorizationAttribute : CmsAuthorizationActionFilterAttribute
{
    public override AuthorizationValidation IsAuthorized(CmsRequestContext requestContext)
    {
        var fkAuthorization = requestContext.Domain?.FkAuthorization;
        return fkAuthorization == null ? AuthorizationValidation.AllowEveryone : IsAuthorized(requestContext, fkAuthorization.Value);
    }
}
