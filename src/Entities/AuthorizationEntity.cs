/*
 * Typed row wrapper for the authorization table. Each property getter calls GetValue with an
 * AuthorizationFields descriptor, and each setter stores through the base indexer under that same
 * descriptor. The class also implements IAuthorizationEntity, so code written against that
 * interface can work on these rows.
 */
using System;
using QuaraNo.Cms.Common;
using QuaraNo.Orm.Entities;


namespace QuaraNo.Cms.Entities
{
	public class AuthorizationEntity : EntityBase, IAuthorizationEntity
	{
		#region Constructor
		public AuthorizationEntity() : base( AuthorizationFields.Table ) { }
		#endregion


		#region Properties
		/// <summary>
		/// Id is the only non-nullable value type here; the other properties use nullable types or
		/// string.
		/// </summary>
		public uint Id { get => GetValue<uint>( AuthorizationFields.Id.Field ); set => this[AuthorizationFields.Id.Field] = value; }


		public Guid? Uid { get => GetValue<Guid?>( AuthorizationFields.Uid.Field ); set => this[AuthorizationFields.Uid.Field] = value; }


		public uint? FkDomain { get => GetValue<uint?>( AuthorizationFields.FkDomain.Field ); set => this[AuthorizationFields.FkDomain.Field] = value; }


		/// <summary>
		/// The column is exposed as the nullable AuthorizationType enum rather than as a number, so
		/// callers compare it against enum members directly and must allow for null.
		/// </summary>
		public AuthorizationType? AuthorizationType { get => GetValue<AuthorizationType?>( AuthorizationFields.AuthorizationType.Field ); set => this[AuthorizationFields.AuthorizationType.Field] = value; }


		public string Description { get => GetValue<string>( AuthorizationFields.Description.Field ); set => this[AuthorizationFields.Description.Field] = value; }


		public string Label { get => GetValue<string>( AuthorizationFields.Label.Field ); set => this[AuthorizationFields.Label.Field] = value; }


		public DateTime? DateCreated { get => GetValue<DateTime?>( AuthorizationFields.DateCreated.Field ); set => this[AuthorizationFields.DateCreated.Field] = value; }


		public DateTime? DateModified { get => GetValue<DateTime?>( AuthorizationFields.DateModified.Field ); set => this[AuthorizationFields.DateModified.Field] = value; }


		#endregion
	}
}
