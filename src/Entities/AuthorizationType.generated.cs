namespace QuaraNo.Cms.Entities;

/// <summary>Enum for the eAuthoriziationType which is used as de value for the Type field in Authorization</summary>
public enum AuthorizationType
{
    /// <summary>
    /// Stored as byte values 1 and 2; 0 is not used.
    /// </summary>
    Default = 1,
    Group = 2,
}
