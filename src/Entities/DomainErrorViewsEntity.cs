using System;
using System.ComponentModel.DataAnnotations;
using QuaraNo.Orm.Entities;
using QuaraNo.Orm.Linq;
using QuaraNo.Common;
using QuaraNo.Cms;
using QuaraNo.Cms.Entities;

namespace QuaraNo.Cms.Entities
{
	/// <summary>Entity class which represents the entity 'DomainErrorViews'. </summary>
	public  class DomainErrorViewsEntity : EntityBase
	{
		/// <summary> CTor</summary>
		public DomainErrorViewsEntity() : base(DomainErrorViewsFields.Table)
		{
		}
		
		/// <summary>The Id property of the Entity DomainErrorViews<br/><br/>  </summary>
		/// <remarks>Mapped on  table field: "cms_domain_error_views"."id".<br/>Table field type characteristics (type, precision, scale, length): INT, 10, 0, 0.<br/>Table field behavior characteristics (is nullable, is PK, is identity): false, true, true</remarks>
		public uint Id
		{
			get { return GetValue<uint>(DomainErrorViewsFields.Id.Field); }
			set { this[DomainErrorViewsFields.Id.Field] = value; }
		}
		
		/// <summary>The FkDomain property of the Entity DomainErrorViews<br/><br/></summary>
		/// <remarks>Mapped on  table field: "cms_domain_error_views"."fk_domain".<br/>Table field type characteristics (type, precision, scale, length): INT, 10, 0, 0.<br/>Table field behavior characteristics (is nullable, is PK, is identity): false, false, false</remarks>
		public uint FkDomain
		{
			// FkDomain is required and links this row to the Domain whose Id it holds; the getter
			// returns a plain uint because the column is declared not null.
			get { return GetValue<uint>(DomainErrorViewsFields.FkDomain.Field); }
			set	{ this[DomainErrorViewsFields.FkDomain.Field] = value; }
		}
		
		/// <summary>The StatusCode property of the Entity DomainErrorViews<br/><br/></summary>
		/// <remarks>Mapped on  table field: "cms_domain_error_views"."statuscode".<br/>Table field type characteristics (type, precision, scale, length): INT, 10, 0, 0.<br/>Table field behavior characteristics (is nullable, is PK, is identity): true, false, false</remarks>
		public Nullable<HttpStatusCodes> StatusCode
		{
			// StatusCode is nullable, so a row may exist for a domain without naming which HTTP
			// status it answers; callers must handle the null case.
			get { return GetValue<Nullable<HttpStatusCodes>>(DomainErrorViewsFields.StatusCode.Field); }
			set	{ this[DomainErrorViewsFields.StatusCode.Field] = value; }
		}
		
		/// <summary>The FkNodeLayout property of the Entity DomainErrorViews<br/><br/></summary>
		/// <remarks>Mapped on  table field: "cms_domain_error_views"."fk_node_layout".<br/>Table field type characteristics (type, precision, scale, length): INT, 10, 0, 0.<br/>Table field behavior characteristics (is nullable, is PK, is identity): true, false, false</remarks>
		public Nullable<uint> FkNodeLayout
		{
			// FkNodeLayout is optional; null means no layout node is chosen for this error view.
			get { return GetValue<Nullable<uint>>(DomainErrorViewsFields.FkNodeLayout.Field); }
			set	{ this[DomainErrorViewsFields.FkNodeLayout.Field] = value; }
		}
		
		/// <summary>The FkNodeView property of the Entity DomainErrorViews<br/><br/></summary>
		/// <remarks>Mapped on  table field: "cms_domain_error_views"."fk_node_view".<br/>Table field type characteristics (type, precision, scale, length): INT, 10, 0, 0.<br/>Table field behavior characteristics (is nullable, is PK, is identity): true, false, false</remarks>
		public Nullable<uint> FkNodeView
		{
			// FkNodeView is optional in the same way as the layout, and the two may be set
			// independently of each other.
			get { return GetValue<Nullable<uint>>(DomainErrorViewsFields.FkNodeView.Field); }
			set	{ this[DomainErrorViewsFields.FkNodeView.Field] = value; }
		}
		
		/// <summary>The DateModified property of the Entity DomainErrorViews<br/><br/></summary>
		/// <remarks>Mapped on  table field: "cms_domain_error_views"."date_modified".<br/>Table field type characteristics (type, precision, scale, length): DATETIME, 0, 0, 0.<br/>Table field behavior characteristics (is nullable, is PK, is identity): true, false, false</remarks>
		public Nullable<DateTime> DateModified
		{
			// DateModified is the column flagged as the last-modified index in the field class.
			get { return GetValue<Nullable<DateTime>>(DomainErrorViewsFields.DateModified.Field); }
			set	{ this[DomainErrorViewsFields.DateModified.Field] = value; }
		}
		
	}
}
