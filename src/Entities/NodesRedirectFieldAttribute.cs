/*
 * Turns the NodesRedirectFieldIndex given to the constructor into the NodesRedirectFields
 * descriptor it names, working it out with a switch on every read of Field. Each of the five
 * redirect entity columns has a case.
 */
using System;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Entities
{
    /// <summary>
    /// AllowMultiple lets one property carry several of these attributes, each naming its own
    /// column.
    /// </summary>
    [AttributeUsage(System.AttributeTargets.Property, AllowMultiple = true)]
	public class NodesRedirectFieldAttribute : EntityFieldReferenceAttribute
	{
        /// <summary>
        /// Fieldname for the Persistent Property Mapping.
        /// </summary>
        public NodesRedirectFieldIndex FieldIndex { get; set; }        

        public NodesRedirectFieldAttribute(NodesRedirectFieldIndex field)
        {
            FieldIndex = field;
        }

		public override iEntityField Field
		{
			get
			{
				switch (FieldIndex)
				{		
					case NodesRedirectFieldIndex.Id:
						return NodesRedirectFields.Id;
					case NodesRedirectFieldIndex.Url:
						return NodesRedirectFields.Url;
					case NodesRedirectFieldIndex.FkNode:
						return NodesRedirectFields.FkNode;
					case NodesRedirectFieldIndex.DateCreated:
						return NodesRedirectFields.DateCreated;
					case NodesRedirectFieldIndex.DateModified:
						return NodesRedirectFields.DateModified;
				}
				// Enum values outside the five cases give null.
				return null;
			}
		}
	}
}
