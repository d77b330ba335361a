namespace QuaraNo.Cms.Entities;

/// <summary>Enum definition for the eCampaignBannerLocation enum type. It has flags set, so multiple enum values can be present in one.</summary>
[Flags]
public enum CampaignBannerLocation
{
    Everywhere = 1,
    Frontpage = 2,
    Mailing = 4,
    RelatedPage = 8,
    Highlighted = 16,
}
