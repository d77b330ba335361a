using QuaraNo.Common;

namespace QuaraNo.Cms.Common
{
    /// <summary>
    /// The interface for an domain entity as a minimum
    /// </summary>
    public interface IDomainDnsEntity
    {
        uint Id { get; }

        uint FkDomain { get; }

        string Dns { get; }

        /// <summary>
        /// Null is treated as the stored default, which is false.
        /// </summary>
        bool? ForceDefaultDns { get; }

        DateTime? DateCreated { get; }

        DateTime? DateModified { get; }
    }
}
