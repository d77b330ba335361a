/*
 * Lets a property name one NodeProfileFields column by enum value. The constructor stores a
 * NodesProfileFieldIndex, and each read of the overridden Field getter turns it into the matching
 * iEntityField descriptor. Every one of the fourteen NodeProfileEntity properties has a case,
 * though in a different order, and FkAuthAccess maps to FkAuthorizationAccess.
 */
using System;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Entities
{
    /// <summary>
    /// Without AllowMultiple, this attribute can appear at most once on a property, unlike the
    /// other field attributes here, which allow several.
    /// </summary>
    [AttributeUsage(System.AttributeTargets.Property)]
	public class NodesProfileFieldAttribute : EntityFieldReferenceAttribute
	{
        /// <summary>
        /// Fieldname for the Persistent Property Mapping.
        /// </summary>
        public NodesProfileFieldIndex FieldIndex { get; set; }        

        public NodesProfileFieldAttribute(NodesProfileFieldIndex field)
        {
            FieldIndex = field;
        }

		public override iEntityField Field
		{
			get
			{
				switch (FieldIndex)
				{		
					case NodesProfileFieldIndex.Id:
						return NodeProfileFields.Id;
					case NodesProfileFieldIndex.FkNode:
						return NodeProfileFields.FkNode;
					case NodesProfileFieldIndex.Description:
						return NodeProfileFields.Description;
					case NodesProfileFieldIndex.FkDomain:
						return NodeProfileFields.FkDomain;
					case NodesProfileFieldIndex.FkDomainDns:
						return NodeProfileFields.FkDomainDns;
					case NodesProfileFieldIndex.FkLayout:
						return NodeProfileFields.FkLayout;
					case NodesProfileFieldIndex.FkView:
						return NodeProfileFields.FkView;
					case NodesProfileFieldIndex.FkAuthAccess:
						return NodeProfileFields.FkAuthorizationAccess;
					case NodesProfileFieldIndex.DateCreated:
						return NodeProfileFields.DateCreated;
					case NodesProfileFieldIndex.DateModified:
						return NodeProfileFields.DateModified;
					case NodesProfileFieldIndex.FkCulture:
						return NodeProfileFields.FkCulture;
					case NodesProfileFieldIndex.HttpsRequired:
						return NodeProfileFields.HttpsRequired;
					case NodesProfileFieldIndex.AccountRequired:
						return NodeProfileFields.AccountRequired;
					case NodesProfileFieldIndex.ForceSession:
						return NodeProfileFields.ForceSession;
				}
				// An enum value with no case, such as an integer cast outside the listed members,
				// returns null instead of throwing, so callers must check for a missing field.
				return null;
			}
		}
	}
}
