/*
 * Data holder for a detected browser: the raw user agent, family, optional version, support level
 * and crawler flag, with ToString returning Label.
 */
using QuaraNo.Cms.Common;

namespace QuaraNo.Cms.Browser;

public class CmsBrowserInfoModel : CmsBrowserInfo
{
    public string UserAgent { get; set; }
    public string Label { get; set; }
    public BrowserFamily Family { get; set; }
    public int? Version { get; set; }
    public BrowserSupported Supported { get; set; }
    public bool IsCrawler { get; set; }
    
    public override string ToString() => Label;
}
