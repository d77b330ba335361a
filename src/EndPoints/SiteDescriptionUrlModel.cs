/*
 * One URL entry of a SiteDescriptionModel. It holds the title, address, source, request flags,
 * optional domain and node keys, and the authorization IDs per domain.
 */
namespace QuaraNo.Cms.EndPoints
{
    public class SiteDescriptionUrlModel
    {
        public string Title { get; set; }
        public string Url { get; set; }
        public SiteDescriptionUrlSource? Source { get; set; }
        public bool? AjaxRequest { get; set; }
        public bool? SessionRequestValidator { get; set; }
        public bool? DebugOrBeta { get; set; }
        public uint? FkDomain {get; set;}
        public uint? FkNode { get; set; }
        public SiteDescriptionAuthorizationModel Authorization { get; set; }
    }
}
