/*
 * Extends the site owner settings with an optional FkDomain value.
 */
namespace QuaraNo.Cms
{
    public class SiteOwnerViewModel : SiteOwnerModel
    {
        public uint? FkDomain { get; set; }
    }
}
