using System;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;
using QuaraNo.Common.Imaging;
using QuaraNo.Orm.Entities;
using QuaraNo.Orm.Dao;
using QuaraNo.Orm.Linq;

namespace QuaraNo.Cms.Entities
{
	/// <summary>Entity of type 'MediaEntity'.</summary>
	public class MediaEntity : EntityBase, MediaFile
	{
		/// <summary>CTor</summary>
		public MediaEntity() : base(MediaFields.Table) {}

		/// <summary> The Id property of this entity. Mapped on database field cms_media.id.</summary>
		[MediaFieldAttribute(MediaFieldIndex.Id)]
		public uint Id
		{
			get { return GetValue<uint>(MediaFields.Id.Field); }
			set { this[MediaFields.Id.Field] = value; }
		}

		/// <summary> The FkDomain property of this entity. Mapped on database field cms_media.fk_domain.</summary>
		[MediaFieldAttribute(MediaFieldIndex.FkDomain)]
		public uint? FkDomain
		{
			get { return GetValue<uint?>(MediaFields.FkDomain.Field); }
			set { this[MediaFields.FkDomain.Field] = value; }
		}

		/// <summary> The FkNode property of this entity. Mapped on database field cms_media.fk_node.</summary>
		[MediaFieldAttribute(MediaFieldIndex.FkNode)]
		public uint? FkNode
		{
			get { return GetValue<uint?>(MediaFields.FkNode.Field); }
			set { this[MediaFields.FkNode.Field] = value; }
		}

		/// <summary> The FkMimetype property of this entity. Mapped on database field cms_media.fk_mimetype.</summary>
		[MediaFieldAttribute(MediaFieldIndex.FkMimetype)]
		public uint? FkMimetype
		{
			get { return GetValue<uint?>(MediaFields.FkMimetype.Field); }
			set { this[MediaFields.FkMimetype.Field] = value; }
		}

		/// <summary> The Filename property of this entity. Mapped on database field cms_media.filename.</summary>
		[MediaFieldAttribute(MediaFieldIndex.Filename)]
		public string Filename
		{
			get { return GetValue<string>(MediaFields.Filename.Field); }
			set { this[MediaFields.Filename.Field] = value; }
		}

		/// <summary> The Prio property of this entity. Mapped on database field cms_media.prio.</summary>
		[MediaFieldAttribute(MediaFieldIndex.Prio)]
		public int? Prio
		{
			get { return GetValue<int?>(MediaFields.Prio.Field); }
			set { this[MediaFields.Prio.Field] = value; }
		}

		/// <summary> The ImageWidth property of this entity. Mapped on database field cms_media.image_width.</summary>
		[MediaFieldAttribute(MediaFieldIndex.ImageWidth)]
		public int? ImageWidth
		{
			get { return GetValue<int?>(MediaFields.ImageWidth.Field); }
			set { this[MediaFields.ImageWidth.Field] = value; }
		}

		/// <summary> The ImageHeight property of this entity. Mapped on database field cms_media.image_height.</summary>
		[MediaFieldAttribute(MediaFieldIndex.ImageHeight)]
		public int? ImageHeight
		{
			get { return GetValue<int?>(MediaFields.ImageHeight.Field); }
			set { this[MediaFields.ImageHeight.Field] = value; }
		}

		/// <summary> The ThumbnailGravity property of this entity. Mapped on database field cms_media.gravity.</summary>
		[MediaFieldAttribute(MediaFieldIndex.ThumbnailGravity)]
		public ImageGravity? ThumbnailGravity
		{
			// The property is named ThumbnailGravity but the column is 'gravity', as
			// MediaFields.ThumbnailGravity declares. Queries written by column name must use
			// 'gravity'.
			get { return GetValue<ImageGravity?>(MediaFields.ThumbnailGravity.Field); }
			set { this[MediaFields.ThumbnailGravity.Field] = value; }
		}

		/// <summary> The Title property of this entity. Mapped on database field cms_media.title.</summary>
		[MediaFieldAttribute(MediaFieldIndex.Title)]
		public string Title
		{
			get { return GetValue<string>(MediaFields.Title.Field); }
			set { this[MediaFields.Title.Field] = value; }
		}

		/// <summary> The Description property of this entity. Mapped on database field cms_media.description.</summary>
		[MediaFieldAttribute(MediaFieldIndex.Description)]
		public string Description
		{
			get { return GetValue<string>(MediaFields.Description.Field); }
			set { this[MediaFields.Description.Field] = value; }
		}

		/// <summary> The Url property of this entity. Mapped on database field cms_media.url.</summary>
		[MediaFieldAttribute(MediaFieldIndex.Url)]
		public string Url
		{
			get { return GetValue<string>(MediaFields.Url.Field); }
			set { this[MediaFields.Url.Field] = value; }
		}

		/// <summary> The Hidden property of this entity. Mapped on database field cms_media.hidden.</summary>
		[MediaFieldAttribute(MediaFieldIndex.Hidden)]
		public bool? Hidden
		{
			get { return GetValue<bool?>(MediaFields.Hidden.Field); }
			set { this[MediaFields.Hidden.Field] = value; }
		}

		/// <summary> The Failed property of this entity. Mapped on database field cms_media.failed.</summary>
		[MediaFieldAttribute(MediaFieldIndex.Failed)]
		public int? Failed
		{
			get { return GetValue<int?>(MediaFields.Failed.Field); }
			set { this[MediaFields.Failed.Field] = value; }
		}

		/// <summary> The DateCreated property of this entity. Mapped on database field cms_media.date_created.</summary>
		[MediaFieldAttribute(MediaFieldIndex.DateCreated)]
		public DateTime? DateCreated
		{
			get { return GetValue<DateTime?>(MediaFields.DateCreated.Field); }
			set { this[MediaFields.DateCreated.Field] = value; }
		}

		/// <summary> The DateModified property of this entity. Mapped on database field cms_media.date_modified.</summary>
		[MediaFieldAttribute(MediaFieldIndex.DateModified)]
		public DateTime? DateModified
		{
			get { return GetValue<DateTime?>(MediaFields.DateModified.Field); }
			set { this[MediaFields.DateModified.Field] = value; }
		}
	}

	#region Class MediaFields

	/// <summary>Field Information class, object contains constant reference fields which represent database fieldnames</summary>
	[EntityTable(TableName="cms_media")]	
	public class MediaFields : EntityFieldsBase<MediaFields>
	{
		/// <summary>
		/// The static constructor runs before any static member of MediaFields is first read, so
		/// InitFields has filled the EntityField properties before Relations or an attribute reads
		/// them. Keep InitFields here and not in the instance constructor, or static readers would
		/// see unset fields.
		/// </summary>
		static MediaFields()
		{
			InitFields();
		}

		/// <summary> Empty CTor</summary>
		public MediaFields() {}

		/// <summary>Defines the Primary Key of this Entity</summary>
		[EntityFieldDescription(Name = "id", PrimaryKey = true, FieldType = typeof(uint), Null = false, AutoGenerated=true)]
		public static EntityField Id { get; private set; }

		/// <summary>Defines the ForeignKey 'fk_domain'</summary>
		[EntityFieldIndex(Name="ix_dom")]
		[EntityFieldDescription(Name = "fk_domain", FieldType = typeof(uint?))]
		public static EntityField FkDomain { get; private set; }

		/// <summary>Defines the ForeignKey 'fk_node'</summary>
		[EntityFieldIndex(Name="ix_node")]
		[EntityFieldDescription(Name = "fk_node", FieldType = typeof(uint?))]
		public static EntityField FkNode { get; private set; }

		/// <summary>Defines the ForeignKey 'fk_mimetype'</summary>
		[EntityFieldIndex(Name="ix_mimetype")]
		[EntityFieldDescription(Name = "fk_mimetype", FieldType = typeof(uint?))]
		public static EntityField FkMimetype { get; private set; }

		/// <summary>Defines the Field 'filename'</summary>
		[EntityFieldIndex("ix_filename")]
		[EntityFieldDescription(Name = "filename", FieldType = typeof(string), Length=100)]
		public static EntityField Filename { get; private set; }

		/// <summary>Defines the Field 'prio'</summary>
		[EntityFieldIndex("ix_prio")]
		[EntityFieldDescription(Name = "prio", FieldType = typeof(int?))]
		public static EntityField Prio { get; private set; }

		/// <summary>Defines the Field 'title'</summary>
		[EntityFieldDescription(Name = "title", FieldType = typeof(string), Length=100)]
		public static EntityField Title { get; private set; }

		/// <summary>Defines the Field 'description'</summary>
		[EntityFieldDescription(Name = "description", FieldType = typeof(string), Length=250)]
		public static EntityField Description { get; private set; }

		/// <summary>Defines the Field 'url'</summary>
		[EntityFieldDescription(Name = "url", FieldType = typeof(string), Length=100)]
		public static EntityField Url { get; private set; }

		/// <summary>Defines the Field 'gravity'</summary>
		[EntityFieldDescription(Name = "gravity", FieldType = typeof(ImageGravity?))]
		public static EntityField ThumbnailGravity { get; private set; }

		/// <summary>Defines the Field 'hidden'</summary>
		[EntityFieldDescription(Name = "hidden", FieldType = typeof(bool?))]
		public static EntityField Hidden { get; private set; }

		/// <summary>Defines the Field 'failed'</summary>
		[EntityFieldDescription(Name = "failed", FieldType = typeof(int?))]
		public static EntityField Failed { get; private set; }

		/// <summary>Defines the Field 'date_created'</summary>
		[EntityFieldIndex("ix_date_created")]
		[EntityFieldDescription(Name = "date_created", FieldType = typeof(DateTime?))]
		public static EntityField DateCreated { get; private set; }

		/// <summary>Defines the Field 'date_modified'</summary>
		[EntityFieldLastModifiedIndex]
		[EntityFieldDescription(Name = "date_modified", FieldType = typeof(DateTime?))]
		public static EntityField DateModified { get; private set; }

		/// <summary>Defines the Field 'image_width'</summary>
		[EntityFieldDescription(Name = "image_width", FieldType = typeof(int?))]
		public static EntityField ImageWidth { get; private set; }

		/// <summary>Defines the Field 'image_height'</summary>
		[EntityFieldDescription(Name = "image_height", FieldType = typeof(int?))]
		public static EntityField ImageHeight { get; private set; }

		/// <summary>Maxlength of fields</summary>
		public class Maxlength
		{
			/// <summary>
			/// These constants repeat the Length values in the EntityFieldDescription attributes
			/// above. Change both together, or length checks and the column size will disagree. For
			/// example, a 101-character filename passes neither.
			/// </summary>
			public const int Filename = 100;
			public const int Title = 100;
			/// <summary>
			/// Description allows 250 characters, unlike the 100 of Filename, Title and Url.
			/// </summary>
			public const int Description = 250;
			public const int Url = 100;
		}

		#region Relations

		/// <summary>
		/// Reading Relations.Mimetype reads MediaFields.FkMimetype, which starts the MediaFields
		/// static constructor first. The relation therefore always holds the fields as InitFields
		/// set them.
		/// </summary>
		public class Relations
		{
			/// <summary> relation from MediaFields.FkMimetype to MimetypeFields.Id</summary>
			public static EntityRelation Mimetype = new ForeignKeyRelation(MediaFields.FkMimetype, MimetypeFields.Id);
		}
		#endregion
	}

	#endregion
	#region Field Enum/Attributes
		
	#region MediaFieldIndex

	/// <summary>Enum to index on fieldname of Entity Media</summary>
	public enum MediaFieldIndex
	{
		/// <summary>AUTO_INCREMENT field Id</summary>
		Id,
		/// <summary>FK field FkDomain</summary>
		FkDomain,
		/// <summary>FK field FkNode</summary>
		FkNode,
		/// <summary>FK field FkMimetype</summary>
		FkMimetype,
		/// <summary>Regular field Filename</summary>
		Filename,
		/// <summary>Regular field Prio</summary>
		Prio,
		/// <summary>Regular field ImageWidth</summary>
		ImageWidth,
		/// <summary>Regular field ImageHeight</summary>
		ImageHeight,
		/// <summary>Regular field ThumbnailGravity</summary>
		ThumbnailGravity,
		/// <summary>Regular field Title</summary>
		Title,
		/// <summary>Regular field Description</summary>
		Description,
		/// <summary>Regular field Url</summary>
		Url,
		/// <summary>Regular field Hidden</summary>
		Hidden,
		/// <summary>Regular field Failed</summary>
		Failed,
		/// <summary>Regular field DateCreated</summary>
		DateCreated,
		/// <summary>Regular field DateModified</summary>
		DateModified,
	}

	#endregion
	#region MediaFieldAttribute

	/// <summary>
	/// Attribute to couple an EntityProperty on a particular EntityField e.g.
	/// 
	/// [EntityPropertyAttribute(PK.Id = typeof(uint))]
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]	
	public class MediaFieldAttribute : EntityFieldReferenceAttribute
	{	
		/// <summary>CTor</summary>
		public MediaFieldAttribute(MediaFieldIndex field)
		{
			// The attribute only keeps the index. The EntityField is looked up each time Field is
			// read.
			FieldIndex = field;
		}

		/// <summary>The index of the referenced field</summary>
		public MediaFieldIndex FieldIndex { get; set; }

		/// <summary>The actual referenced field</summary>
		public override iEntityField Field
		{
			get
			{
				// Cases are matched by enum name, so their order here need not follow the enum.
				// Each new MediaFieldIndex member needs its own case, or Field returns null for
				// it.
				switch(FieldIndex)
				{
					case MediaFieldIndex.Id:
						return MediaFields.Id;
						
					case MediaFieldIndex.FkDomain:
						return MediaFields.FkDomain;
						
					case MediaFieldIndex.FkNode:
						return MediaFields.FkNode;
						
					case MediaFieldIndex.FkMimetype:
						return MediaFields.FkMimetype;
						
					case MediaFieldIndex.Filename:
						return MediaFields.Filename;
						
					case MediaFieldIndex.Prio:
						return MediaFields.Prio;
						
					case MediaFieldIndex.Title:
						return MediaFields.Title;
						
					case MediaFieldIndex.Description:
						return MediaFields.Description;
						
					case MediaFieldIndex.Url:
						return MediaFields.Url;
						
					case MediaFieldIndex.ThumbnailGravity:
						return MediaFields.ThumbnailGravity;
						
					case MediaFieldIndex.Hidden:
						return MediaFields.Hidden;
						
					case MediaFieldIndex.DateCreated:
						return MediaFields.DateCreated;
						
					case MediaFieldIndex.DateModified:
						return MediaFields.DateModified;
						
					case MediaFieldIndex.ImageWidth:
						return MediaFields.ImageWidth;
						
					case MediaFieldIndex.ImageHeight:
						return MediaFields.ImageHeight;
						
					case MediaFieldIndex.Failed:
						return MediaFields.Failed;
					// Reached for any value without a case, such as an integer cast to
					// MediaFieldIndex outside the declared members. Callers get null, not an
					// exception.
					default:
						return null;
				}
			}
		}
	}

	#endregion
	
	#endregion
}

namespace QuaraNo.Cms.Entities
{
	/// <summary>Entity of type 'MediaLibraryTagsEntity'.</summary>
	public class MediaLibraryTagsEntity : EntityBase
	{
		/// <summary>CTor</summary>
		public MediaLibraryTagsEntity() : base(MediaLibraryTagsFields.Table) {}

		/// <summary> The Id property of this entity. Mapped on database field cms_media_library_tags.id.</summary>
		public uint Id
		{
			get { return GetValue<uint>(MediaLibraryTagsFields.Id.Field); }
			set { this[MediaLibraryTagsFields.Id.Field] = value; }
		}

		/// <summary> The FkMediaLibrary property of this entity. Mapped on database field cms_media_library_tags.fk_media_library.</summary>
		public uint? FkMediaLibrary
		{
			get { return GetValue<uint?>(MediaLibraryTagsFields.FkMediaLibrary.Field); }
			set { this[MediaLibraryTagsFields.FkMediaLibrary.Field] = value; }
		}

		/// <summary> The FkTag property of this entity. Mapped on database field cms_media_library_tags.fk_tag.</summary>
		public uint? FkTag
		{
			get { return GetValue<uint?>(MediaLibraryTagsFields.FkTag.Field); }
			set { this[MediaLibraryTagsFields.FkTag.Field] = value; }
		}
	}

	#region Class MediaLibraryTagsFields

	/// <summary>Field Information class, object contains constant reference fields which represent database fieldnames</summary>
	[EntityTable(TableName="cms_media_library_tags")]	
	public class MediaLibraryTagsFields : EntityFieldsBase<MediaLibraryTagsFields>
	{
		static MediaLibraryTagsFields()
		{
			// As in MediaFields, this static constructor fills Id, FkMediaLibrary and FkTag before
			// the Relations class reads FkTag.
			InitFields();
		}

		/// <summary> Empty CTor</summary>
		public MediaLibraryTagsFields() {}

		/// <summary>Defines the Primary Key of this Entity</summary>
		[EntityFieldDescription(Name = "id", PrimaryKey = true, FieldType = typeof(uint), Null = false, AutoGenerated=true)]
		public static EntityField Id { get; private set; }

		/// <summary>Defines the ForeignKey 'fk_media_library'</summary>
		[EntityFieldIndex(Name="ix_media_library")]
		[EntityFieldDescription(Name = "fk_media_library", FieldType = typeof(uint?))]
		public static EntityField FkMediaLibrary { get; private set; }

		/// <summary>Defines the ForeignKey 'fk_tag'</summary>
		[EntityFieldIndex(Name="ix_tag")]
		[EntityFieldDescription(Name = "fk_tag", FieldType = typeof(uint?))]
		public static EntityField FkTag { get; private set; }

		/// <summary>Maxlength of fields</summary>
		public class Maxlength
		{
		}

		#region Relations

		/// <summary>
		/// Only the tag side of the link table has a relation here. It joins FkTag to TagFields.Id.
		/// </summary>
		public class Relations
		{
			/// <summary> relation from MediaLibraryTagsFields.FkTag to TagFields.Id</summary>
			public static EntityRelation Tags = new ForeignKeyRelation(MediaLibraryTagsFields.FkTag, TagFields.Id);
		}
		#endregion
	}

	#endregion
	#region Field Enum/Attributes
		
	#region MediaLibraryTagsFieldIndex

	/// <summary>Enum to index on fieldname of Entity MediaLibraryTags</summary>
	public enum MediaLibraryTagsFieldIndex
	{
		/// <summary>AUTO_INCREMENT field Id</summary>
		Id,
		/// <summary>FK field FkMediaLibrary</summary>
		FkMediaLibrary,
		/// <summary>FK field FkTag</summary>
		FkTag,
	}

	#endregion
	#region MediaLibraryTagsFieldAttribute

	/// <summary>
	/// Attribute to couple an EntityProperty on a particular EntityField e.g.
	/// 
	/// [EntityPropertyAttribute(PK.Id = typeof(uint))]
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]	
	public class MediaLibraryTagsFieldAttribute : EntityFieldReferenceAttribute
	{	
		/// <summary>CTor</summary>
		public MediaLibraryTagsFieldAttribute(MediaLibraryTagsFieldIndex field)
		{
			FieldIndex = field;
		}

		/// <summary>The index of the referenced field</summary>
		public MediaLibraryTagsFieldIndex FieldIndex { get; set; }

		/// <summary>The actual referenced field</summary>
		public override iEntityField Field
		{
			get
			{
				// Every MediaLibraryTagsFieldIndex member has a case. An integer cast outside the
				// three members falls to default and returns null.
				switch(FieldIndex)
				{
					case MediaLibraryTagsFieldIndex.Id:
						return MediaLibraryTagsFields.Id;
						
					case MediaLibraryTagsFieldIndex.FkMediaLibrary:
						return MediaLibraryTagsFields.FkMediaLibrary;
						
					case MediaLibraryTagsFieldIndex.FkTag:
						return MediaLibraryTagsFields.FkTag;
					default:
						return null;
				}
			}
		}
	}

	#endregion
	
	#endregion
}

namespace QuaraNo.Cms.Entities
{
	/// <summary>Entity of type 'MimetypeEntity'.</summary>
	public class MimetypeEntity : EntityBase
	{
		/// <summary>CTor</summary>
		public MimetypeEntity() : base(MimetypeFields.Table) {}

		/// <summary> The Id property of this entity. Mapped on database field cms_mimetype.id.</summary>
		public uint Id
		{
			get { return GetValue<uint>(MimetypeFields.Id.Field); }
			set { this[MimetypeFields.Id.Field] = value; }
		}

		/// <summary> The Mimetype property of this entity. Mapped on database field cms_mimetype.mimetype.</summary>
		public string Mimetype
		{
			// The 'mimetype' column has the unique index ux_mimetype and is declared Null = false.
			// Two rows cannot hold the same content type string.
			get { return GetValue<string>(MimetypeFields.Mimetype.Field); }
			set { this[MimetypeFields.Mimetype.Field] = value; }
		}

		/// <summary> The Description property of this entity. Mapped on database field cms_mimetype.description.</summary>
		public string Description
		{
			get { return GetValue<string>(MimetypeFields.Description.Field); }
			set { this[MimetypeFields.Description.Field] = value; }
		}

		/// <summary> The DefaultExtension property of this entity. Mapped on database field cms_mimetype.default_extension.</summary>
		public string DefaultExtension
		{
			get { return GetValue<string>(MimetypeFields.DefaultExtension.Field); }
			set { this[MimetypeFields.DefaultExtension.Field] = value; }
		}

		/// <summary> The HasTables property of this entity. Mapped on database field cms_mimetype.has_tables.</summary>
		public eMimetypeHasTable HasTables
		{
			// HasTables is read as a non-nullable eMimetypeHasTable, unlike the bool? HasSchema
			// next to it.
			get { return GetValue<eMimetypeHasTable>(MimetypeFields.HasTables.Field); }
			set { this[MimetypeFields.HasTables.Field] = value; }
		}

		/// <summary> The HasSchema property of this entity. Mapped on database field cms_mimetype.has_schema.</summary>
		public bool? HasSchema
		{
			get { return GetValue<bool?>(MimetypeFields.HasSchema.Field); }
			set { this[MimetypeFields.HasSchema.Field] = value; }
		}

		/// <summary> The DateCreated property of this entity. Mapped on database field cms_mimetype.date_created.</summary>
		public DateTime? DateCreated
		{
			get { return GetValue<DateTime?>(MimetypeFields.DateCreated.Field); }
			set { this[MimetypeFields.DateCreated.Field] = value; }
		}

		/// <summary> The DateModified property of this entity. Mapped on database field cms_mimetype.date_modified.</summary>
		public DateTime? DateModified
		{
			get { return GetValue<DateTime?>(MimetypeFields.DateModified.Field); }
			set { this[MimetypeFields.DateModified.Field] = value; }
		}

		/// <summary> The Icon property of this entity. Mapped on database field cms_mimetype.icon.</summary>
		public string Icon
		{
			get { return GetValue<string>(MimetypeFields.Icon.Field); }
			set { this[MimetypeFields.Icon.Field] = value; }
		}
	}

	#region Class MimetypeFields

	/// <summary>Field Information class, object contains constant reference fields which represent database fieldnames</summary>
	[EntityTable(TableName="cms_mimetype")]	
	public class MimetypeFields : EntityFieldsBase<MimetypeFields>
	{
		static MimetypeFields()
		{
			// Fills the static MimetypeFields properties before the first static access, which
			// includes the MediaFields.Relations.Mimetype relation.
			InitFields();
		}

		/// <summary> Empty CTor</summary>
		public MimetypeFields() {}

		/// <summary>Defines the Primary Key of this Entity</summary>
		[EntityFieldDescription(Name = "id", PrimaryKey = true, FieldType = typeof(uint), Null = false, AutoGenerated=true)]
		public static EntityField Id { get; private set; }

		/// <summary>Defines the Field 'mimetype'</summary>
		[EntityFieldIndex(Name = "ux_mimetype", Unique = true)]
		[EntityFieldDescription(Name = "mimetype", FieldType = typeof(string), Length=100, Null = false)]
		public static EntityField Mimetype { get; private set; }

		/// <summary>Defines the Field 'description'</summary>
		[EntityFieldDescription(Name = "description", FieldType = typeof(string), Length=50)]
		public static EntityField Description { get; private set; }

		/// <summary>Defines the Field 'default_extension'</summary>
		[EntityFieldDescription(Name = "default_extension", FieldType = typeof(string), Length=6)]
		public static EntityField DefaultExtension { get; private set; }

		/// <summary>Defines the Field 'has_tables'</summary>
		[EntityFieldDescription(Name = "has_tables", FieldType = typeof(eMimetypeHasTable))]
		public static EntityField HasTables { get; private set; }

		/// <summary>Defines the Field 'has_schema'</summary>
		[EntityFieldDescription(Name = "has_schema", FieldType = typeof(bool?))]
		public static EntityField HasSchema { get; private set; }

		/// <summary>Defines the Field 'date_created'</summary>
		[EntityFieldDescription(Name = "date_created", FieldType = typeof(DateTime?))]
		public static EntityField DateCreated { get; private set; }

		/// <summary>Defines the Field 'date_modified'</summary>
		[EntityFieldDescription(Name = "date_modified", FieldType = typeof(DateTime?))]
		public static EntityField DateModified { get; private set; }

		/// <summary>Defines the Field 'icon'</summary>
		[EntityFieldDescription(Name = "icon", FieldType = typeof(string), Length=50)]
		public static EntityField Icon { get; private set; }

		/// <summary>Maxlength of fields</summary>
		public class Maxlength
		{
			/// <summary>
			/// These repeat the Length values of the field attributes above. Mimetype allows 100
			/// characters, Description and Icon 50, and DefaultExtension 6. Change them in pairs.
			/// </summary>
			public const int Mimetype = 100;
			public const int Description = 50;
			/// <summary>
			/// Six characters is the longest default extension the column holds.
			/// </summary>
			public const int DefaultExtension = 6;
			public const int Icon = 50;
		}

	}

	#endregion
	#region Field Enum/Attributes
		
	#region MimetypeFieldIndex

	/// <summary>Enum to index on fieldname of Entity Mimetype</summary>
	public enum MimetypeFieldIndex
	{
		/// <summary>AUTO_INCREMENT field Id</summary>
		Id,
		/// <summary>Regular field Mimetype</summary>
		Mimetype,
		/// <summary>Regular field Description</summary>
		Description,
		/// <summary>Regular field DefaultExtension</summary>
		DefaultExtension,
		/// <summary>Regular field HasTables</summary>
		HasTables,
		/// <summary>Regular field HasSchema</summary>
		HasSchema,
		/// <summary>Regular field DateCreated</summary>
		DateCreated,
		/// <summary>Regular field DateModified</summary>
		DateModified,
		/// <summary>Regular field Icon</summary>
		Icon,
	}

	#endregion
	#region MimetypeFieldAttribute

	/// <summary>
	/// Attribute to couple an EntityProperty on a particular EntityField e.g.
	/// 
	/// [EntityPropertyAttribute(PK.Id = typeof(uint))]
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]	
	public class MimetypeFieldAttribute : EntityFieldReferenceAttribute
	{	
		/// <summary>CTor</summary>
		public MimetypeFieldAttribute(MimetypeFieldIndex field)
		{
			FieldIndex = field;
		}

		/// <summary>The index of the referenced field</summary>
		public MimetypeFieldIndex FieldIndex { get; set; }

		/// <summary>The actual referenced field</summary>
		public override iEntityField Field
		{
			get
			{
				// Cases follow the names of MimetypeFieldIndex. A member without a case makes
				// Field return null.
				switch(FieldIndex)
				{
					case MimetypeFieldIndex.Id:
						return MimetypeFields.Id;
						
					case MimetypeFieldIndex.Mimetype:
						return MimetypeFields.Mimetype;
						
					case MimetypeFieldIndex.Description:
						return MimetypeFields.Description;
						
					case MimetypeFieldIndex.DefaultExtension:
						return MimetypeFields.DefaultExtension;
						
					case MimetypeFieldIndex.HasTables:
						return MimetypeFields.HasTables;
						
					case MimetypeFieldIndex.HasSchema:
						return MimetypeFields.HasSchema;
						
					case MimetypeFieldIndex.DateCreated:
						return MimetypeFields.DateCreated;
						
					case MimetypeFieldIndex.DateModified:
						return MimetypeFields.DateModified;
						
					case MimetypeFieldIndex.Icon:
						return MimetypeFields.Icon;
					default:
						return null;
				}
			}
		}
	}

	#endregion
	
	#endregion
}

namespace QuaraNo.Cms.Entities
{
	/// <summary>Entity of type 'StorageEntity'.</summary>
	public class StorageEntity : EntityBase
	{
		/// <summary>CTor</summary>
		public StorageEntity() : base(StorageFields.Table) {}

		/// <summary> The Id property of this entity. Mapped on database field cms_storage.id.</summary>
		public uint Id
		{
			get { return GetValue<uint>(StorageFields.Id.Field); }
			set { this[StorageFields.Id.Field] = value; }
		}

		/// <summary> The FkDomain property of this entity. Mapped on database field cms_storage.fk_domain.</summary>
		public uint? FkDomain
		{
			// fk_domain leads the unique index ux_domain_label, which also covers 'label'. A
			// domain can hold each label only once, so a second row with the same domain and label
			// conflicts with the first.
			get { return GetValue<uint?>(StorageFields.FkDomain.Field); }
			set { this[StorageFields.FkDomain.Field] = value; }
		}

		/// <summary> The Label property of this entity. Mapped on database field cms_storage.label.</summary>
		public string Label
		{
			get { return GetValue<string>(StorageFields.Label.Field); }
			set { this[StorageFields.Label.Field] = value; }
		}

		/// <summary> The Value property of this entity. Mapped on database field cms_storage.value.</summary>
		public string Value
		{
			// The 'value' column is declared with Length 65535, much longer than the 150
			// characters of Label.
			get { return GetValue<string>(StorageFields.Value.Field); }
			set { this[StorageFields.Value.Field] = value; }
		}

		/// <summary> The DateCreated property of this entity. Mapped on database field cms_storage.date_created.</summary>
		public DateTime? DateCreated
		{
			get { return GetValue<DateTime?>(StorageFields.DateCreated.Field); }
			set { this[StorageFields.DateCreated.Field] = value; }
		}

		/// <summary> The DateModified property of this entity. Mapped on database field cms_storage.date_modified.</summary>
		public DateTime? DateModified
		{
			get { return GetValue<DateTime?>(StorageFields.DateModified.Field); }
			set { this[StorageFields.DateModified.Field] = value; }
		}
	}

	#region Class StorageFields

	/// <summary>Field Information class, object contains constant reference fields which represent database fieldnames</summary>
	[EntityTable(TableName="cms_storage")]	
	public class StorageFields : EntityFieldsBase<StorageFields>
	{
		static StorageFields()
		{
			// Fills the StorageFields statics before Relations.Domain reads FkDomain.
			InitFields();
		}

		/// <summary> Empty CTor</summary>
		public StorageFields() {}

		/// <summary>Defines the Primary Key of this Entity</summary>
		[EntityFieldDescription(Name = "id", PrimaryKey = true, FieldType = typeof(uint), Null = false, AutoGenerated=true)]
		public static EntityField Id { get; private set; }

		/// <summary>Defines the ForeignKey 'fk_domain'</summary>
		[EntityFieldIndex(Name = "ux_domain_label", Unique = true, AdditionalFields = new[] { "label" })]
		[EntityFieldDescription(Name = "fk_domain", FieldType = typeof(uint?))]
		public static EntityField FkDomain { get; private set; }

		/// <summary>Defines the Field 'label'</summary>
		[EntityFieldDescription(Name = "label", FieldType = typeof(string), Length=150)]
		public static EntityField Label { get; private set; }

		/// <summary>Defines the Field 'value'</summary>
		[EntityFieldDescription(Name = "value", FieldType = typeof(string), Length=65535)]
		public static EntityField Value { get; private set; }

		/// <summary>Defines the Field 'date_created'</summary>
		[EntityFieldDescription(Name = "date_created", FieldType = typeof(DateTime?))]
		public static EntityField DateCreated { get; private set; }

		/// <summary>Defines the Field 'date_modified'</summary>
		[EntityFieldLastModifiedIndex]
		[EntityFieldDescription(Name = "date_modified", FieldType = typeof(DateTime?))]
		public static EntityField DateModified { get; private set; }

		/// <summary>Maxlength of fields</summary>
		public class Maxlength
		{
			/// <summary>
			/// Label and Value repeat the attribute lengths 150 and 65535. Keep each pair equal.
			/// </summary>
			public const int Label = 150;
			public const int Value = 65535;
		}

		#region Relations

		/// <summary>
		/// Links each stored setting to its domain through FkDomain and DomainFields.Id.
		/// </summary>
		public class Relations
		{
			/// <summary> relation from StorageFields.FkDomain to DomainFields.Id</summary>
			public static EntityRelation Domain = new ForeignKeyRelation(StorageFields.FkDomain, DomainFields.Id);
		}
		#endregion
	}

	#endregion
	#region Field Enum/Attributes
		
	#region StorageFieldIndex

	/// <summary>Enum to index on fieldname of Entity Storage</summary>
	public enum StorageFieldIndex
	{
		/// <summary>AUTO_INCREMENT field Id</summary>
		Id,
		/// <summary>FK field FkDomain</summary>
		FkDomain,
		/// <summary>Regular field Label</summary>
		Label,
		/// <summary>Regular field Value</summary>
		Value,
		/// <summary>Regular field DateCreated</summary>
		DateCreated,
		/// <summary>Regular field DateModified</summary>
		DateModified,
	}

	#endregion
	#region StorageFieldAttribute

	/// <summary>
	/// Attribute to couple an EntityProperty on a particular EntityField e.g.
	/// 
	/// [EntityPropertyAttribute(PK.Id = typeof(uint))]
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]	
	public class StorageFieldAttribute : EntityFieldReferenceAttribute
	{	
		/// <summary>CTor</summary>
		public StorageFieldAttribute(StorageFieldIndex field)
		{
			FieldIndex = field;
		}

		/// <summary>The index of the referenced field</summary>
		public StorageFieldIndex FieldIndex { get; set; }

		/// <summary>The actual referenced field</summary>
		public override iEntityField Field
		{
			get
			{
				// An unmatched StorageFieldIndex value returns null.
				switch(FieldIndex)
				{
					case StorageFieldIndex.Id:
						return StorageFields.Id;
						
					case StorageFieldIndex.FkDomain:
						return StorageFields.FkDomain;
						
					case StorageFieldIndex.Label:
						return StorageFields.Label;
						
					case StorageFieldIndex.Value:
						return StorageFields.Value;
						
					case StorageFieldIndex.DateCreated:
						return StorageFields.DateCreated;
						
					case StorageFieldIndex.DateModified:
						return StorageFields.DateModified;
					default:
						return null;
				}
			}
		}
	}

	#endregion
	
	#endregion
}

namespace QuaraNo.Cms.Entities
{
	/// <summary>Entity of type 'TagEntity'.</summary>
	public class TagEntity : EntityBase
	{
		/// <summary>CTor</summary>
		public TagEntity() : base(TagFields.Table) {}

		/// <summary> The Id property of this entity. Mapped on database field cms_tags.id.</summary>
		public uint Id
		{
			get { return GetValue<uint>(TagFields.Id.Field); }
			set { this[TagFields.Id.Field] = value; }
		}

		/// <summary> The PkId property of this entity. Mapped on database field cms_tags.pk_id.</summary>
		public uint? PkId
		{
			// 'pk_id' is a separate nullable column with its own index, ix_pk. It is not the table
			// key, which is Id.
			get { return GetValue<uint?>(TagFields.PkId.Field); }
			set { this[TagFields.PkId.Field] = value; }
		}

		/// <summary> The Tag property of this entity. Mapped on database field cms_tags.tag.</summary>
		public string Tag
		{
			// The 'tag' column's index ix_tag is declared Unique = false, so the same tag text can
			// appear in several rows. Its length is 100, and TagFields has no Maxlength class to
			// repeat it.
			get { return GetValue<string>(TagFields.Tag.Field); }
			set { this[TagFields.Tag.Field] = value; }
		}

		/// <summary> The DateCreated property of this entity. Mapped on database field cms_tags.date_created.</summary>
		public DateTime? DateCreated
		{
			get { return GetValue<DateTime?>(TagFields.DateCreated.Field); }
			set { this[TagFields.DateCreated.Field] = value; }
		}

		/// <summary> The DateModified property of this entity. Mapped on database field cms_tags.date_modified.</summary>
		public DateTime? DateModified
		{
			get { return GetValue<DateTime?>(TagFields.DateModified.Field); }
			set { this[TagFields.DateModified.Field] = value; }
		}
	}

	#region Class TagFields

	/// <summary>Field Information class, object contains constant reference fields which represent database fieldnames</summary>
	[EntityTable(TableName="cms_tags")]	
	public class TagFields : EntityFieldsBase<TagFields>
	{
		static TagFields()
		{
			// Fills the TagFields statics before Relations.NodeTags reads TagFields.Id.
			InitFields();
		}

		/// <summary> Empty CTor</summary>
		public TagFields() {}

		/// <summary>Defines the Primary Key of this Entity</summary>
		[EntityFieldDescription(Name = "id", PrimaryKey = true, FieldType = typeof(uint), Null = false, AutoGenerated=true)]
		public static EntityField Id { get; private set; }

		/// <summary>Defines the Field 'pk_id'</summary>
		[EntityFieldIndex(Name = "ix_pk")]
		[EntityFieldDescription(Name = "pk_id", FieldType = typeof(uint?))]
		public static EntityField PkId { get; private set; }

		/// <summary>Defines the Field 'tag'</summary>
		[EntityFieldIndex(Name = "ix_tag", Unique = false)]
		[EntityFieldDescription(Name = "tag", FieldType = typeof(string), Length=100)]
		public static EntityField Tag { get; private set; }

		/// <summary>Defines the Field 'date_created'</summary>
		[EntityFieldDescription(Name = "date_created", FieldType = typeof(DateTime?))]
		public static EntityField DateCreated { get; private set; }

		/// <summary>Defines the Field 'date_modified'</summary>
		[EntityFieldLastModifiedIndex]
		[EntityFieldDescription(Name = "date_modified", FieldType = typeof(DateTime?))]
		public static EntityField DateModified { get; private set; }

		#region Relations

		/// <summary>
		/// Unlike the other relations in this file, this one starts at the key, TagFields.Id, and
		/// points to the foreign key NodeTagFields.FkTag.
		/// </summary>
		public class Relations
		{
			/// <summary> relation from TagFields.Id to NodeTagFields.FkTag</summary>
			public static EntityRelation NodeTags = new ForeignKeyRelation(TagFields.Id, NodeTagFields.FkTag);
		}
		#endregion
	}

	#endregion
}
