/*
 * Maps one media record linked to a CMS node onto EntityBase, keyed by NodeMediaFields. Each
 * getter calls GetValue with the column's field, and each setter assigns through the indexer with
 * the same field, so a read returns what the matching setter last stored.
 */
using QuaraNo.Cms.Common;
using QuaraNo.Common.Imaging;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Entities
{
    public class NodeMediaEntity : EntityBase
    {
        /// <summary>
        /// Binds the entity to the NodeMediaFields table before any field access.
        /// </summary>
        public NodeMediaEntity() : base(NodeMediaFields.Table) { }

        public uint Id
        {
            get => GetValue<uint>(NodeMediaFields.Id.Field);
            set => this[NodeMediaFields.Id.Field] = value;
        }
        public uint? FkCmsNode
        {
            get => GetValue<uint?>(NodeMediaFields.FkCmsNode.Field);
            set => this[NodeMediaFields.FkCmsNode.Field] = value;
        }
        /// <summary>
        /// Both foreign keys are nullable, so a record can exist without one or both links set.
        /// </summary>
        public uint? FkCmsMediaLibrary
        {
            get => GetValue<uint?>(NodeMediaFields.FkCmsMediaLibrary.Field);
            set => this[NodeMediaFields.FkCmsMediaLibrary.Field] = value;
        }
        public string Title
        {
            get => GetValue<string>(NodeMediaFields.Title.Field);
            set => this[NodeMediaFields.Title.Field] = value;
        }
        public string Description
        {
            get => GetValue<string>(NodeMediaFields.Description.Field);
            set => this[NodeMediaFields.Description.Field] = value;
        }
        public string Url
        {
            get => GetValue<string>(NodeMediaFields.Url.Field);
            set => this[NodeMediaFields.Url.Field] = value;
        }
        /// <summary>
        /// The type is the nullable ImageGravity enum from the imaging library, so null can be
        /// stored apart from any enum member.
        /// </summary>
        public ImageGravity? Gravity
        {
            get => GetValue<ImageGravity?>(NodeMediaFields.Gravity.Field);
            set => this[NodeMediaFields.Gravity.Field] = value;
        }
    }
}
