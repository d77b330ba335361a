/*
 * Names a CSP source keyword; None is 0 and the default value.
 */
namespace QuaraNo.Cms.CSP
{
    public enum ContentSecurityPolicySource
    {
        None = 0, 
        Wildcard,
        Self
    }
}
