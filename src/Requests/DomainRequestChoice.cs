/*
 * Names the three choices held by ICmsDomainContext.Choice, numbered 0 to 2.
 */
namespace QuaraNo.Cms.Requests;
public enum DomainRequestChoice
{
    MatchOnDns = 0,
    FallbackToDefault = 1,
    Mockup = 2
}
