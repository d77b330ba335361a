/*
 * Provides plain models for account, domain DNS and domain data, each with a static Clone. Clone
 * copies an instance of the matching interface by a Json.NET round trip. The source is serialized
 * with its runtime type. Members with no matching mockup property are ignored on the way back,
 * because Json.NET's default ignores unknown members. The get-only members have no setter for
 * Json.NET to fill.
 */
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;
using QuaraNo.Cms.Account;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Entities;

namespace QuaraNo.Cms.Models
{
    public class MockupAccountModel : iAccountModel, IAccountIdentifier
    {
        public virtual uint? Id { get; set; }
        public virtual string Name { get; set; }
        public virtual string Email { get; set; }
        public virtual eAccountOrigin? Origin { get; set; }
        public virtual int? Switches { get; set; }
        public virtual bool? IsActive { get; set; }
        public virtual bool? HasAvatar { get; set; }
        public virtual string AvatarVirtualPath { get; set; }
        public virtual List<CmsAccountDomain> Domains { get; set; }


        public virtual int? LoginFailed { get; }
        public virtual DateTime? DateLastAttempt { get; }
        public virtual bool? PasswordChange { get; }
        public virtual string Salt { get; }

        public virtual string Secret { get; }

        /// <summary>
        /// A null account serializes to the JSON literal null and comes back as null.
        /// </summary>
        public static MockupAccountModel Clone(iAccountModel account)
        {
            var json = JsonConvert.SerializeObject(account);
            return JsonConvert.DeserializeObject<MockupAccountModel>(json);
        }
    }

    public class MockupDomainDnsModel : IDomainDnsEntity
    {
        public uint Id { get; set; }

        public uint FkDomain { get; set; }

        public string Dns { get; set; }

        public bool? ForceDefaultDns { get; set; }

        public DateTime? DateCreated { get; set; }
        public DateTime? DateModified { get; set; }

        public static MockupDomainDnsModel Clone(IDomainDnsEntity domainDns)
        {
            // Returns null directly for a null source instead of running the round trip.
            if (domainDns == null)
            {
                return null;
            }
            var json = JsonConvert.SerializeObject(domainDns);
            return JsonConvert.DeserializeObject<MockupDomainDnsModel>(json);
        }
    }

    public class MockupDomainModel : IDomainEntity
    {
        public uint Id { get; set; }

        public uint? PkId { get; set; }

        public string Description { get; set; }
        public string SiteTitle { get; set; }

        public uint? FkAuthorization { get; set; }

        public bool ForcePrimaryDns { get; set; }

        public uint? FkCulture { get; set; }

        public uint? FkDefaultDns { get; set; }

        public uint? FkDefaultSmtp { get; set; }

        public uint? FkNodeDefault { get; set; }

        public uint? FkLayoutDefault { get; set; }

        public uint? FkPortalLayout { get; set; }

        public uint? FkPortalAction { get; set; }

        public string Name { get; set; }

        public DomainRole? Role { get; set; }

        public string Redirect { get; set; }
        public DomainProtocols? Protocols { get; set; }

        public string ColorTheme { get; set; }

        public bool? AllowIndexing { get; set; }

        public bool? BlockIncompatible { get; set; }

        public bool? EnableSitemap { get; set; }

        public string SiteOwnerJson { get; set; }

        public DateTime? DatePrivacyStatement { get; set; }
        public int? CookiePersistentTimeout { get; set; }

        public string LoginRedirect { get; set; }

        public string LoginViewOverride { get; set; }

        public string ErrorView { get; set; }

        public bool? CSPEnabled { get; }
        public bool? MergeCSP { get; }
        public bool? AcceptLanguage { get; }
        public bool? IconSet { get; }

        public static MockupDomainModel Clone(IDomainEntity domain)
        {
            var json = JsonConvert.SerializeObject(domain);
            return JsonConvert.DeserializeObject<MockupDomainModel>(json);
        }
    }

    /// <summary>
    /// Declares no members.
    /// </summary>
    public class SessionRequestModel
    {
    }
}
