/*
 * Resolves a PortalNodeFieldIndex to the PortalNodeFields descriptor it names each time Field is
 * read, covering eight columns from Id to DateModified.
 */
using System;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Entities
{
    /// <summary>
    /// AllowMultiple permits several of these attributes on one property, each naming a different
    /// portal node column.
    /// </summary>
    [AttributeUsage(System.AttributeTargets.Property, AllowMultiple = true)]
	public class PortalNodeFieldAttribute : EntityFieldReferenceAttribute
	{
        /// <summary>
        /// Fieldname for the Persistent Property Mapping.
        /// </summary>
        public PortalNodeFieldIndex FieldIndex { get; set; }        

        public PortalNodeFieldAttribute(PortalNodeFieldIndex field)
        {
            FieldIndex = field;
        }

		public override iEntityField Field
		{
			get
			{
				// The switch runs on every access instead of caching its result, so setting
				// FieldIndex after construction changes which descriptor Field returns.
				switch (FieldIndex)
				{		
					case PortalNodeFieldIndex.Id:
						return PortalNodeFields.Id;
					case PortalNodeFieldIndex.FkNode:
						return PortalNodeFields.FkNode;
					case PortalNodeFieldIndex.FkAuthorization:
						return PortalNodeFields.FkAuthorization;
					case PortalNodeFieldIndex.Name:
						return PortalNodeFields.Name;
					case PortalNodeFieldIndex.Prio:
						return PortalNodeFields.Prio;
					case PortalNodeFieldIndex.ContentType:
						return PortalNodeFields.ContentType;
					case PortalNodeFieldIndex.DateCreated:
						return PortalNodeFields.DateCreated;
					case PortalNodeFieldIndex.DateModified:
						return PortalNodeFields.DateModified;
				}
				// Values with no matching case return null.
				return null;
			}
		}
	}
}
