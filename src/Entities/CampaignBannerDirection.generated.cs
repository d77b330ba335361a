namespace QuaraNo.Cms.Entities;

/// <summary>Enum for the eCampaignBannerDirection which is used as de value for the Banner direction field in Campaign</summary>
public enum CampaignBannerDirection
{
    /// <summary>
    /// Starts at 1; 0 is not a valid direction.
    /// </summary>
    Horizontal = 1,
    Vertical = 2,
}
