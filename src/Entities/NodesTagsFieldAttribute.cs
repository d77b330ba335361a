/*
 * Resolves the NodesTagsFieldIndex kept from the constructor into the matching NodeTagFields
 * descriptor whenever Field is read. The enum and the descriptor class have different names, but
 * the five cases line up with the five properties of NodeTagEntity.
 */
using System;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Entities
{
    [AttributeUsage(System.AttributeTargets.Property, AllowMultiple = true)]
	public class NodesTagsFieldAttribute : EntityFieldReferenceAttribute
	{
        /// <summary>
        /// Fieldname for the Persistent Property Mapping.
        /// </summary>
        public NodesTagsFieldIndex FieldIndex { get; set; }        

        public NodesTagsFieldAttribute(NodesTagsFieldIndex field)
        {
            FieldIndex = field;
        }

		public override iEntityField Field
		{
			get
			{
				switch (FieldIndex)
				{		
					case NodesTagsFieldIndex.Id:
						return NodeTagFields.Id;
					case NodesTagsFieldIndex.FkNode:
						return NodeTagFields.FkNode;
					case NodesTagsFieldIndex.FkTag:
						return NodeTagFields.FkTag;
					case NodesTagsFieldIndex.DateCreated:
						return NodeTagFields.DateCreated;
					case NodesTagsFieldIndex.DateModified:
						return NodeTagFields.DateModified;
				}
				// A value outside the five cases returns null.
				return null;
			}
		}
	}
}
