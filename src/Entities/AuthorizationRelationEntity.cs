/*
 * Typed row wrapper built around two foreign-key columns, FkAuthParent and FkAuthChild. Each
 * property reads through GetValue and writes through the base indexer, keyed by its
 * AuthorizationRelationFields descriptor.
 */
using System;
using QuaraNo.Orm.Entities;


namespace QuaraNo.Cms.Entities
{
	public class AuthorizationRelationEntity : EntityBase
	{
		#region Constructor
		public AuthorizationRelationEntity() : base( AuthorizationRelationFields.Table ) { }
		#endregion


		#region Properties
		public uint Id { get => GetValue<uint>( AuthorizationRelationFields.Id.Field ); set => this[AuthorizationRelationFields.Id.Field] = value; }


		/// <summary>
		/// Both link properties are non-nullable uint, unlike the date columns, so reading either
		/// one yields a uint and never null.
		/// </summary>
		public uint FkAuthParent { get => GetValue<uint>( AuthorizationRelationFields.FkAuthParent.Field ); set => this[AuthorizationRelationFields.FkAuthParent.Field] = value; }


		public uint FkAuthChild { get => GetValue<uint>( AuthorizationRelationFields.FkAuthChild.Field ); set => this[AuthorizationRelationFields.FkAuthChild.Field] = value; }


		public DateTime? DateCreated { get => GetValue<DateTime?>( AuthorizationRelationFields.DateCreated.Field ); set => this[AuthorizationRelationFields.DateCreated.Field] = value; }


		public DateTime? DateModified { get => GetValue<DateTime?>( AuthorizationRelationFields.DateModified.Field ); set => this[AuthorizationRelationFields.DateModified.Field] = value; }
		#endregion
	}
}
