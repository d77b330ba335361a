namespace QuaraNo.Cms.Session;

public class SessionExpiredRestoreKeyModel
{
    /// <summary>
    /// Id of the activity
    /// </summary>
    public uint? I { get; set; }

    /// <summary>
    /// Random value
    /// </summary>
    public int? R { get; set; }
}
