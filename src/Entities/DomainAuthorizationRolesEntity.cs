/*
 * Typed row wrapper that ties a domain, an authorization and a role together. Each property reads
 * through GetValue and writes through the base indexer under its DomainAuthorizationRolesFields
 * descriptor.
 */
using System;
using QuaraNo.Orm.Entities;


namespace QuaraNo.Cms.Entities
{
	public class DomainAuthorizationRolesEntity : EntityBase
	{
		#region Constructor
		public DomainAuthorizationRolesEntity() : base( DomainAuthorizationRolesFields.Table ) { }
		#endregion


		#region Properties
		public uint Id { get => GetValue<uint>( DomainAuthorizationRolesFields.Id.Field ); set => this[DomainAuthorizationRolesFields.Id.Field] = value; }


		public uint? FkDomain { get => GetValue<uint?>( DomainAuthorizationRolesFields.FkDomain.Field ); set => this[DomainAuthorizationRolesFields.FkDomain.Field] = value; }


		/// <summary>
		/// FkAuthorization is non-nullable, while FkDomain above may be null.
		/// </summary>
		public uint FkAuthorization { get => GetValue<uint>( DomainAuthorizationRolesFields.FkAuthorization.Field ); set => this[DomainAuthorizationRolesFields.FkAuthorization.Field] = value; }


		/// <summary>
		/// FkRole is a signed int, unlike the uint keys used elsewhere in these entities, so
		/// comparing it with those ids needs a conversion.
		/// </summary>
		public int FkRole { get => GetValue<int>( DomainAuthorizationRolesFields.FkRole.Field ); set => this[DomainAuthorizationRolesFields.FkRole.Field] = value; }


		public DateTime? DateCreated { get => GetValue<DateTime?>( DomainAuthorizationRolesFields.DateCreated.Field ); set => this[DomainAuthorizationRolesFields.DateCreated.Field] = value; }


		public DateTime? DateModified { get => GetValue<DateTime?>( DomainAuthorizationRolesFields.DateModified.Field ); set => this[DomainAuthorizationRolesFields.DateModified.Field] = value; }
		#endregion
	}
}
