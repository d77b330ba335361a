/*
 * Maps a NodesRelatesFieldIndex, stored by the constructor, to one of four NodesRelatesFields
 * descriptors through a switch that runs on every read of Field.
 */
using System;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Entities
{
    [AttributeUsage(System.AttributeTargets.Property, AllowMultiple = true)]
	public class NodesRelatesFieldAttribute : EntityFieldReferenceAttribute
	{
        /// <summary>
        /// Fieldname for the Persistent Property Mapping.
        /// </summary>
        public NodesRelatesFieldIndex FieldIndex { get; set; }        

        public NodesRelatesFieldAttribute(NodesRelatesFieldIndex field)
        {
            FieldIndex = field;
        }

		public override iEntityField Field
		{
			get
			{
				switch (FieldIndex)
				{		
					case NodesRelatesFieldIndex.Id:
						return NodesRelatesFields.Id;
					case NodesRelatesFieldIndex.FkNodeParent:
						return NodesRelatesFields.FkNodeParent;
					case NodesRelatesFieldIndex.FkNodeChild:
						return NodesRelatesFields.FkNodeChild;
					case NodesRelatesFieldIndex.DateModified:
						return NodesRelatesFields.DateModified;
				}
				// Any other value, for example (NodesRelatesFieldIndex)99, falls through the
				// switch and returns null, so callers must allow for a missing field.
				return null;
			}
		}
	}
}
