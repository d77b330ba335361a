using QuaraNo.Cms.Entities;

namespace QuaraNo.Cms.Common
{
    /// <summary>
    /// A interface which minimizes the usage of CmsAccountModel 
    /// </summary>
    public interface IAccountIdentifier
    {
        uint? Id { get; }
        
        string? Name { get; }
        
        bool? IsActive { get; }
        
        bool? HasAvatar { get; }
        
        eAccountOrigin? Origin { get; }
    }
}
