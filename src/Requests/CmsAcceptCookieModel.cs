/*
 * Consent state for the current request; Set records whether a cookie choice is known.
 */
using QuaraNo.Cms.Common;
using Newtonsoft.Json;

// ReSharper disable once CheckNamespace
namespace QuaraNo.Cms.Requests;

public class CmsAcceptCookieModel
{
    public bool Set { get; set; }
    public bool HasAcceptCookie { get; set; }
    public bool DisableAnalytics { get; set; }
    public bool AllowSocialMedia { get; set; }
}
