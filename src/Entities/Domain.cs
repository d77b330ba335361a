/*
 * Maps the cms_domain table for the ORM. DomainEntity exposes one typed property per column,
 * reading through the base GetValue and writing through the base indexer, both keyed by the static
 * EntityField objects that DomainFields declares. DomainFields attaches column name, CLR type,
 * length, key and index details to those fields by attribute, lists foreign-key relations from the
 * domain id to other tables, and keeps length constants. DomainFieldAttribute lets a property
 * elsewhere point at a domain column by DomainFieldIndex, resolved to the same EntityField when
 * read. Every accessor depends on static fields that DomainFields' static constructor fills before
 * first use.
 */
using System;
using QuaraNo.Cms.Common;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Entities
{
	/// <summary>
	/// Class representing a row in the cms_domain table
	/// </summary>
	public class DomainEntity : EntityBase, IDomainEntity
	{
		#region constructor
		/// <summary>Constructor</summary>
		public DomainEntity()
			: base(DomainFields.Table) { }
		#endregion

		#region properties
		/// <summary>Description</summary>		
		public uint Id
		{
			get { return GetValue<uint>(DomainFields.Id.Field); }
			set { this[DomainFields.Id.Field] = value; }
		}

		/// <summary>Description</summary>		
		public uint? PkId
		{
			// PkId is a separate nullable uint column with its own index, in_pk_id, and is
			// distinct from the primary key Id.
			get { return GetValue<uint?>(DomainFields.PkId.Field); }
			set { this[DomainFields.PkId.Field] = value; }
		}

		/// <summary>Description</summary>		
		public string Description
		{
			// Description holds up to 250 characters and SiteTitle up to 100, per the Length
			// values in their column descriptions.
			get { return GetValue<string>(DomainFields.Description.Field); }
			set { this[DomainFields.Description.Field] = value; }
		}

		/// <summary>Description</summary>		
		public string SiteTitle
		{
			get { return GetValue<string>(DomainFields.SiteTitle.Field); }
			set { this[DomainFields.SiteTitle.Field] = value; }
		}

		/// <summary>Description</summary>		
		public DateTime? DateCreated
		{
			// Both date columns are nullable, so a row without them reads as null rather than a
			// default DateTime; DateModified is the column flagged with
			// EntityFieldLastModifiedIndex.
			get { return GetValue<DateTime?>(DomainFields.DateCreated.Field); }
			set { this[DomainFields.DateCreated.Field] = value; }
		}

		/// <summary>Description</summary>		
		public DateTime? DateModified
		{
			get { return GetValue<DateTime?>(DomainFields.DateModified.Field); }
			set { this[DomainFields.DateModified.Field] = value; }
		}

		/// <summary>Description</summary>		
		public uint? FkAuthorization
		{
			// The Fk-prefixed properties hold ids of related rows as nullable uint, where null
			// means no link is set; FkAuthorization's column also carries the in_auth_base index.
			get { return GetValue<uint?>(DomainFields.FkAuthorization.Field); }
			set { this[DomainFields.FkAuthorization.Field] = value; }
		}

		/// <summary>Description</summary>		
		public bool ForcePrimaryDns
		{
			// Unlike most flags here, ForcePrimaryDns is a plain bool, matching its column type
			// typeof(bool), so it cannot express an unset state.
			get { return GetValue<bool>(DomainFields.ForcePrimaryDns.Field); }
			set { this[DomainFields.ForcePrimaryDns.Field] = value; }
		}

		/// <summary>Description</summary>		
		public uint? FkCulture
		{
			get { return GetValue<uint?>(DomainFields.FkCulture.Field); }
			set { this[DomainFields.FkCulture.Field] = value; }
		}

		/// <summary>Description</summary>		
		public uint? FkDefaultDns
		{
			// FkDefaultDns and FkDefaultSmtp point from the domain to single rows, while the
			// DomainDns and Smtp relations in DomainFields.Relations go the other way, from Id to
			// each table's FkDomain.
			get { return GetValue<uint?>(DomainFields.FkDefaultDns.Field); }
			set { this[DomainFields.FkDefaultDns.Field] = value; }
		}

		/// <summary>Description</summary>		
		public uint? FkDefaultSmtp
		{
			get { return GetValue<uint?>(DomainFields.FkDefaultSmtp.Field); }
			set { this[DomainFields.FkDefaultSmtp.Field] = value; }
		}

		/// <summary>Description</summary>		
		public string Author
		{
			get { return GetValue<string>(DomainFields.Author.Field); }
			set { this[DomainFields.Author.Field] = value; }
		}

		/// <summary>Description</summary>		
		public uint? FkNodeDefault
		{
			// FkNodeDefault, FkLayoutDefault, FkPortalLayout and FkPortalAction have no index
			// attribute on their columns, unlike FkAuthorization and PkId.
			get { return GetValue<uint?>(DomainFields.FkNodeDefault.Field); }
			set { this[DomainFields.FkNodeDefault.Field] = value; }
		}

		/// <summary>Description</summary>		
		public uint? FkLayoutDefault
		{
			get { return GetValue<uint?>(DomainFields.FkLayoutDefault.Field); }
			set { this[DomainFields.FkLayoutDefault.Field] = value; }
		}

		/// <summary>Description</summary>		
		public uint? FkPortalLayout
		{
			get { return GetValue<uint?>(DomainFields.FkPortalLayout.Field); }
			set { this[DomainFields.FkPortalLayout.Field] = value; }
		}

		/// <summary>Description</summary>		
		public uint? FkPortalAction
		{
			get { return GetValue<uint?>(DomainFields.FkPortalAction.Field); }
			set { this[DomainFields.FkPortalAction.Field] = value; }
		}

		/// <summary>Description</summary>		
		public string Name
		{
			// Name is limited to 100 characters both by its column description and by
			// Maxlength.Name; the two values have to be kept equal by hand.
			get { return GetValue<string>(DomainFields.Name.Field); }
			set { this[DomainFields.Name.Field] = value; }
		}

		/// <summary>Description</summary>		
		public DomainRole? Role
		{
			// Role is stored as the nullable enum DomainRole, the same type given to its column
			// description.
			get { return GetValue<DomainRole?>(DomainFields.Role.Field); }
			set { this[DomainFields.Role.Field] = value; }
		}

		/// <summary>Description</summary>		
		public string Redirect
		{
			get { return GetValue<string>(DomainFields.Redirect.Field); }
			set { this[DomainFields.Redirect.Field] = value; }
		}

		/// <summary>Description</summary>		
		public DomainProtocols? Protocols
		{
			get { return GetValue<DomainProtocols>(DomainFields.Protocols.Field); }
			set { this[DomainFields.Protocols.Field] = value; }
		}

		/// <summary>Description</summary>		
		public string ColorBackground
		{
			// ColorBackground and ColorTheme are strings limited to 10 and 7 characters by
			// Maxlength.BackgroundColor and Maxlength.ThemeColor; nothing in this class checks the
			// format of the text.
			get { return GetValue<string>(DomainFields.ColorBackground.Field); }
			set { this[DomainFields.ColorBackground.Field] = value; }
		}

		/// <summary>Description</summary>		
		public string ColorTheme
		{
			get { return GetValue<string>(DomainFields.ColorTheme.Field); }
			set { this[DomainFields.ColorTheme.Field] = value; }
		}

		/// <summary>Description</summary>		
		public bool? AllowIndexing
		{
			// AllowIndexing, BlockIncompatible and EnableSitemap are nullable bools, so each can
			// be true, false or null, and callers have to decide what null means.
			get { return GetValue<bool?>(DomainFields.AllowIndexing.Field); }
			set { this[DomainFields.AllowIndexing.Field] = value; }
		}

		/// <summary>Description</summary>		
		public bool? BlockIncompatible
		{
			get { return GetValue<bool?>(DomainFields.BlockIncompatible.Field); }
			set { this[DomainFields.BlockIncompatible.Field] = value; }
		}

		/// <summary>Description</summary>		
		public bool? EnableSitemap
		{
			get { return GetValue<bool?>(DomainFields.EnableSitemap.Field); }
			set { this[DomainFields.EnableSitemap.Field] = value; }
		}

		/// <summary>Description</summary>		
		public string SiteOwnerJson
		{
			// The property name differs from its column, site_owner, which has the largest length
			// limit of any column here.
			get { return GetValue<string>(DomainFields.SiteOwnerJson.Field); }
			set { this[DomainFields.SiteOwnerJson.Field] = value; }
		}

		/// <summary>Description</summary>		
		public DateTime? DatePrivacyStatement
		{
			// Backed by the date_privacy column, so the column name does not match the property
			// name.
			get { return GetValue<DateTime?>(DomainFields.DatePrivacyStatement.Field); }
			set { this[DomainFields.DatePrivacyStatement.Field] = value; }
		}

		/// <summary>Description</summary>		
		public string LoginRedirect
		{
			// LoginRedirect, LoginViewOverride and ErrorView share a 150-character limit set by
			// their Maxlength constants; LoginViewOverride is stored in the login_view column.
			get { return GetValue<string>(DomainFields.LoginRedirect.Field); }
			set { this[DomainFields.LoginRedirect.Field] = value; }
		}

		/// <summary>Description</summary>		
		public string LoginViewOverride
		{
			get { return GetValue<string>(DomainFields.LoginViewOverride.Field); }
			set { this[DomainFields.LoginViewOverride.Field] = value; }
		}

		/// <summary>Description</summary>		
		public string ErrorView
		{
			// The property is named ErrorView but reads and writes DomainFields.ErrorPageView;
			// DomainFieldIndex.ErrorView resolves to that same field in DomainFieldAttribute.
			get { return GetValue<string>(DomainFields.ErrorPageView.Field); }
			set { this[DomainFields.ErrorPageView.Field] = value; }
		}

		/// <summary>Description</summary>		
		public int? CookiePersistentTimeout
		{
			// Backed by the cookie_persistent column and typed int? rather than uint?, so negative
			// values are representable.
			get { return GetValue<int?>(DomainFields.CookiePersistentTimeout.Field); }
			set { this[DomainFields.CookiePersistentTimeout.Field] = value; }
		}

		/// <summary>Description</summary>		
		public bool? CSPEnabled
		{
			get { return GetValue<bool?>(DomainFields.CSPEnabled.Field); }
			set { this[DomainFields.CSPEnabled.Field] = value; }
		}

		/// <summary>Description</summary>		
		public bool? AcceptLanguage
		{
			// The column name is accept_Language, with an upper-case L, written exactly so in its
			// field description.
			get { return GetValue<bool?>(DomainFields.AcceptLanguage.Field); }
			set { this[DomainFields.AcceptLanguage.Field] = value; }
		}

		/// <summary>Description</summary>		
		public bool? IconSet
		{
			get { return GetValue<bool?>(DomainFields.IconSet.Field); }
			set { this[DomainFields.IconSet.Field] = value; }
		}
		#endregion

		#region Object member data
		/// <summary>Display of the protocol availability, false when the domain is set to http only</summary>
		public bool? HttpsAvailable
		{
			// Compares against DomainProtocols.Http alone: any other value, and also a null
			// Protocols, yields true, so the result is never null despite the bool? type. Example:
			// Protocols = Http gives false; any other member gives true.
			get { return Protocols != DomainProtocols.Http; }
		}

		#endregion
	}

	// QUERY FIELDS

	/// <summary>
	/// Query fields for Domain entities
	/// </summary>
	[EntityTable(TableName = "cms_domain")]
	public class DomainFields : EntityFieldsBase<DomainFields>
	{
		#region Relations
		public class Relations
		{
			/// <summary>
			/// Each relation joins this table's Id to the FkDomain column of another table. Reading
			/// Id here runs DomainFields' static constructor first, so Id is already filled when
			/// the relation is built.
			/// </summary>
			public static EntityRelation Node = new ForeignKeyRelation(Id, NodeProfileFields.FkDomain);
			public static EntityRelation Authorizations = new ForeignKeyRelation(Id, AuthorizationFields.FkDomain);
			public static EntityRelation DomainAuthorizationRoles = new ForeignKeyRelation(Id, DomainAuthorizationRolesFields.FkDomain);
			public static EntityRelation DomainDns = new ForeignKeyRelation(Id, DomainDnsFields.FkDomain);
			public static EntityRelation Smtp = new ForeignKeyRelation(Id, DomainSmtpFields.FkDomain);
			public static EntityRelation AccountDomain = new ForeignKeyRelation(Id, AccountDomainFields.FkDomain);

			/// <summary>
			/// ErrorViews links Id to DomainErrorViewsFields.FkDomain, the seventh relation here,
			/// and like the others it starts from Id.
			/// </summary>
			public static EntityRelation ErrorViews = new ForeignKeyRelation(Id, DomainErrorViewsFields.FkDomain);

		}
		#endregion

		#region constructor
		/// <summary>
		/// C# runs this once, before any static member of DomainFields is first read, so InitFields
		/// runs before Id or any other field is used by an entity accessor, a relation or
		/// DomainFieldAttribute. The public instance constructor below has an empty body.
		/// </summary>
		static DomainFields() { InitFields(); }
		public DomainFields() { }

		#endregion

		#region max field lengths
		/// <summary>
		/// Some attributes below use these constants (BackgroundColor, ThemeColor, SiteOwner,
		/// LoginRedirect, LoginViewOverride, ErrorPageView), while Description, SiteTitle, Author,
		/// Name and Redirect repeat the number as a literal, so a length change has to be made in
		/// both places.
		/// </summary>
		public class Maxlength
		{
			public const int Description = 250;
			public const int SiteTitle = 100;
			public const int Author = 70;
			public const int Name = 100;
			public const int Redirect = 150;
			public const int BackgroundColor = 10;
			public const int ThemeColor = 7;
			/// <summary>
			/// 65535 is 2^16 − 1 characters, used as the length of the site_owner column.
			/// </summary>
			public const int SiteOwner = 65535;
			public const int LoginRedirect = 150;
			public const int LoginViewOverride = 150;
			public const int ErrorPageView = 150;
		}
		#endregion

		/// <summary>Description</summary>
		[EntityFieldDescription(Name = "id", PrimaryKey = true, Null = false, FieldType = typeof(uint), AutoGenerated = true)]
		public static EntityField Id { get; private set; }

		/// <summary>Description</summary>
		[EntityFieldDescription(Name = "pk_id", FieldType = typeof(uint?))]
		[EntityFieldIndex(Name = "in_pk_id")]
		public static EntityField PkId { get; private set; }

		/// <summary>Description</summary>
		[EntityFieldDescription(Name = "description", Length = 250, FieldType = typeof(string))]
		public static EntityField Description { get; private set; }

		/// <summary>Description</summary>
		[EntityFieldDescription(Name = "site_title", Length = 100, FieldType = typeof(string))]
		public static EntityField SiteTitle { get; private set; }

		/// <summary>Description</summary>
		[EntityFieldDescription(Name = "date_created", FieldType = typeof(DateTime?))]
		public static EntityField DateCreated { get; private set; }

		/// <summary>Description</summary>
		[EntityFieldDescription(Name = "date_modified", FieldType = typeof(DateTime?))]
		[EntityFieldLastModifiedIndex]
		public static EntityField DateModified { get; private set; }

		/// <summary>Description</summary>
		[EntityFieldDescription(Name = "fk_authorization", FieldType = typeof(uint?))]
		[EntityFieldIndex(Name = "in_auth_base")]
		public static EntityField FkAuthorization { get; private set; }

		/// <summary>Description</summary>
		[EntityFieldDescription(Name = "force_primary_dns", FieldType = typeof(bool))]
		public static EntityField ForcePrimaryDns { get; private set; }

		/// <summary>Description</summary>
		[EntityFieldDescription(Name = "fk_culture", FieldType = typeof(uint?))]
		public static EntityField FkCulture { get; private set; }

		/// <summary>Description</summary>
		[EntityFieldDescription(Name = "fk_default_dns", FieldType = typeof(uint?))]
		public static EntityField FkDefaultDns { get; private set; }

		/// <summary>Description</summary>
		[EntityFieldDescription(Name = "fk_default_smtp", FieldType = typeof(uint?))]
		public static EntityField FkDefaultSmtp { get; private set; }

		/// <summary>Description</summary>
		[EntityFieldDescription(Name = "author", FieldType = typeof(string), Length = 70)]
		public static EntityField Author { get; private set; }

		/// <summary>Description</summary>
		[EntityFieldDescription(Name = "fk_node_default", FieldType = typeof(uint?))]
		public static EntityField FkNodeDefault { get; private set; }

		/// <summary>Description</summary>
		[EntityFieldDescription(Name = "fk_layout_default", FieldType = typeof(uint?))]
		public static EntityField FkLayoutDefault { get; private set; }

		/// <summary>Description</summary>
		[EntityFieldDescription(Name = "fk_portal_layout", FieldType = typeof(uint?))]
		public static EntityField FkPortalLayout { get; private set; }

		/// <summary>Description</summary>
		[EntityFieldDescription(Name = "fk_portal_action", FieldType = typeof(uint?))]
		public static EntityField FkPortalAction { get; private set; }

		/// <summary>Description</summary>
		[EntityFieldDescription(Name = "name", Length = 100, FieldType = typeof(string))]
		public static EntityField Name { get; private set; }

		/// <summary>Description</summary>
		[EntityFieldDescription(Name = "role", FieldType = typeof(DomainRole?))]
		public static EntityField Role { get; private set; }

		/// <summary>Description</summary>
		[EntityFieldDescription(Name = "redirect", Length = 150, FieldType = typeof(string))]
		public static EntityField Redirect { get; private set; }

		/// <summary>Description</summary>
		[EntityFieldDescription(Name = "protocols", FieldType = typeof(DomainProtocols?))]
		public static EntityField Protocols { get; private set; }

		/// <summary>Description</summary>
		[EntityFieldDescription(Name = "color_background", Length = Maxlength.BackgroundColor, FieldType = typeof(string))]
		public static EntityField ColorBackground { get; private set; }

		/// <summary>Description</summary>
		[EntityFieldDescription(Name = "color_theme", Length = Maxlength.ThemeColor, FieldType = typeof(string))]
		public static EntityField ColorTheme { get; private set; }

		/// <summary>Description</summary>
		[EntityFieldDescription(Name = "allow_indexing", FieldType = typeof(bool?))]
		public static EntityField AllowIndexing { get; private set; }

		/// <summary>Description</summary>
		[EntityFieldDescription(Name = "block_incompatible", FieldType = typeof(bool?))]
		public static EntityField BlockIncompatible { get; private set; }

		/// <summary>Description</summary>
		[EntityFieldDescription(Name = "enable_sitemap", FieldType = typeof(bool?))]
		public static EntityField EnableSitemap { get; private set; }

		/// <summary>Description</summary>
		[EntityFieldDescription(Name = "site_owner", Length = Maxlength.SiteOwner, FieldType = typeof(string))]
		public static EntityField SiteOwnerJson { get; private set; }

		/// <summary>Description</summary>
		[EntityFieldDescription(Name = "date_privacy", FieldType = typeof(DateTime?))]
		public static EntityField DatePrivacyStatement { get; private set; }

		/// <summary>Description</summary>
		[EntityFieldDescription(Name = "cookie_persistent", FieldType = typeof(int?))]
		public static EntityField CookiePersistentTimeout { get; private set; }

		/// <summary>Description</summary>
		[EntityFieldDescription(Name = "login_redirect", Length = Maxlength.LoginRedirect, FieldType = typeof(string))]
		public static EntityField LoginRedirect { get; private set; }

		/// <summary>Description</summary>
		[EntityFieldDescription(Name = "login_view", Length = Maxlength.LoginViewOverride, FieldType = typeof(string))]
		public static EntityField LoginViewOverride { get; private set; }

		/// <summary>Description</summary>
		[EntityFieldDescription(Name = "error_page_view", Length = Maxlength.ErrorPageView, FieldType = typeof(string))]
		public static EntityField ErrorPageView { get; private set; }

		/// <summary>Description</summary>
		[EntityFieldDescription(Name = "csp_enabled", FieldType = typeof(bool?))]
		public static EntityField CSPEnabled { get; private set; }

		/// <summary>Description</summary>
		[EntityFieldDescription(Name = "csp_merge", FieldType = typeof(bool?))]
		public static EntityField MergeCSP { get; private set; }

		/// <summary>
		/// With error set to true, any code that names BlockFLoC fails to compile, and neither
		/// DomainEntity nor the switch in DomainFieldAttribute refers to it.
		/// </summary>
		[Obsolete("Floc blocking is deprecated", error: true)]
		/// <summary>Description</summary>
		[EntityFieldDescription(Name = "block_floc", FieldType = typeof(bool?))]
		public static EntityField BlockFLoC { get; private set; }

		/// <summary>Description</summary>
		[EntityFieldDescription(Name = "accept_Language", FieldType = typeof(bool?))]
		public static EntityField AcceptLanguage { get; private set; }

		/// <summary>Description</summary>
		[EntityFieldDescription(Name = "icon_set", FieldType = typeof(bool?))]
		public static EntityField IconSet { get; private set; }

	}

	/// <summary>
	/// Attribute to reference a Domain column/field in a Domain entity
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
	public class DomainFieldAttribute : EntityFieldReferenceAttribute
	{
		/// <summary>
		/// Set by the constructor and also publicly settable; Field reads it on every access, so
		/// changing it after construction changes the column the attribute resolves to.
		/// AllowMultiple lets one property carry several of these attributes, one per column.
		/// </summary>
		public DomainFieldIndex FieldIndex { get; set; }

		public DomainFieldAttribute(DomainFieldIndex field)
		{
			FieldIndex = field;
		}

		/// <summary>Field</summary>
		public override iEntityField Field
		{
			// Computed on every read rather than cached, and it only hands back the static
			// EntityField objects that DomainFields already holds.
			get
			{
				// Maps each DomainFieldIndex value to the DomainFields entry of the same name,
				// except ErrorView, which maps to ErrorPageView. A new column needs a case here,
				// or its index falls through to the default.
				switch (FieldIndex)
				{
					case DomainFieldIndex.Id:
						return DomainFields.Id;
					case DomainFieldIndex.PkId:
						return DomainFields.PkId;
					case DomainFieldIndex.Description:
						return DomainFields.Description;
					case DomainFieldIndex.DateCreated:
						return DomainFields.DateCreated;
					case DomainFieldIndex.DateModified:
						return DomainFields.DateModified;
					case DomainFieldIndex.FkAuthorization:
						return DomainFields.FkAuthorization;
					case DomainFieldIndex.ForcePrimaryDns:
						return DomainFields.ForcePrimaryDns;
					case DomainFieldIndex.FkCulture:
						return DomainFields.FkCulture;
					case DomainFieldIndex.FkDefaultDns:
						return DomainFields.FkDefaultDns;
					case DomainFieldIndex.FkDefaultSmtp:
						return DomainFields.FkDefaultSmtp;
					case DomainFieldIndex.Author:
						return DomainFields.Author;
					case DomainFieldIndex.FkNodeDefault:
						return DomainFields.FkNodeDefault;
					case DomainFieldIndex.FkLayoutDefault:
						return DomainFields.FkLayoutDefault;
					case DomainFieldIndex.FkPortalLayout:
						return DomainFields.FkPortalLayout;
					case DomainFieldIndex.FkPortalAction:
						return DomainFields.FkPortalAction;
					case DomainFieldIndex.Name:
						return DomainFields.Name;
					case DomainFieldIndex.Role:
						return DomainFields.Role;
					case DomainFieldIndex.Redirect:
						return DomainFields.Redirect;
					case DomainFieldIndex.Protocols:
						return DomainFields.Protocols;
					case DomainFieldIndex.ColorBackground:
						return DomainFields.ColorBackground;
					case DomainFieldIndex.ColorTheme:
						return DomainFields.ColorTheme;
					case DomainFieldIndex.SiteTitle:
						return DomainFields.SiteTitle;
					case DomainFieldIndex.AllowIndexing:
						return DomainFields.AllowIndexing;
					case DomainFieldIndex.EnableSitemap:
						return DomainFields.EnableSitemap;
					case DomainFieldIndex.SiteOwnerJson:
						return DomainFields.SiteOwnerJson;
					case DomainFieldIndex.DatePrivacyStatement:
						return DomainFields.DatePrivacyStatement;
					case DomainFieldIndex.CookiePersistentTimeout:
						return DomainFields.CookiePersistentTimeout;
					case DomainFieldIndex.LoginRedirect:
						return DomainFields.LoginRedirect;
					case DomainFieldIndex.LoginViewOverride:
						return DomainFields.LoginViewOverride;
					case DomainFieldIndex.ErrorView:
						return DomainFields.ErrorPageView;
					case DomainFieldIndex.CSPEnabled:
						return DomainFields.CSPEnabled;
					case DomainFieldIndex.BlockIncompatible:
						return DomainFields.BlockIncompatible;
					case DomainFieldIndex.AcceptLanguage:
						return DomainFields.AcceptLanguage;
					case DomainFieldIndex.IconSet:
						return DomainFields.IconSet;
					default:
						// Any index value without a case, including an integer cast to
						// DomainFieldIndex that matches no member, yields null, so callers of
						// Field receive null rather than an exception.
						return null;
				}
			}
		}

	}
}
