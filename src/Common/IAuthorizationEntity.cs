namespace QuaraNo.Cms.Common
{
    /// <summary>
    /// The interface for an authorization entity as a minimum
    /// </summary>
    public interface IAuthorizationEntity
    {
        uint Id { get; }
        uint? FkDomain { get; }

        string Description { get; }
        string Label { get; }
    }
}
