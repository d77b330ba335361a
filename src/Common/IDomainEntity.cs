namespace QuaraNo.Cms.Common
{
    /// <summary>
    /// The interface for an domain entity as a minimum
    /// </summary>
    public interface IDomainEntity
    {
        uint Id { get; }

        /// <summary>
        /// Nullable, unlike Id.
        /// </summary>
        uint? PkId { get; }

        string Description { get; }

        string SiteTitle { get; }

        uint? FkAuthorization { get; }

        bool ForcePrimaryDns { get; }
        uint? FkCulture { get; }
        uint? FkDefaultDns { get; }
        uint? FkNodeDefault { get; }
        uint? FkLayoutDefault { get; }
        uint? FkPortalLayout { get; }
        uint? FkPortalAction { get; }

        uint? FkDefaultSmtp { get; }

        string Name { get; }

        /// <summary>
        /// A null role means Hosted, which is DomainRole's default value.
        /// </summary>
        DomainRole? Role { get; }
        
        string Redirect { get; }
        
        /// <summary>
        /// A null value means Http, which is DomainProtocols' default value.
        /// </summary>
        DomainProtocols? Protocols { get; }
        
        string ColorTheme { get; }

        /// <summary>
        /// Nullable switches such as AllowIndexing, EnableSitemap and CSPEnabled leave null for the
        /// code that reads them to resolve.
        /// </summary>
        bool? AllowIndexing { get; } // in sitemap.xml or html meta in cms parent, subparents and system page layouts

        bool? BlockIncompatible { get; }

        bool? EnableSitemap { get; } // show sitemap.xml or html meta in cms parent, subparents and system page layouts

        string SiteOwnerJson { get; }

        DateTime? DatePrivacyStatement { get; } // Date signed or acceptance date in national and locale MIME format

        /// <summary>
        /// Stored as int?; null leaves the timeout to the reading code.
        /// </summary>
        int? CookiePersistentTimeout { get; } // Timeout of cookies after which they are no more persistent
        
        string? LoginRedirect { get; }
        
        string? LoginViewOverride { get; }

        string? ErrorView { get; }

        bool? CSPEnabled { get; }

        bool? AcceptLanguage { get; }

        bool? IconSet { get; }
    }
}
