/*
 * Translates between detected file types and rows of the mimetype table. Lookups by id go through
 * a cached entity collection, and lookups by mimetype string go through MimetypeDetectionHelper.
 * ValidateMimetypeInDB finds or inserts the row for a file type inside a lock keyed on the type's
 * enum value, so callers with the same type run one at a time. For existing rows it refreshes the
 * stored default extension.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Entities;
using QuaraNo.Common;
using QuaraNo.Common.Caching;
using QuaraNo.Common.Configuration;
using QuaraNo.Common.Mimetypes;
using QuaraNo.Common.Threading;
using QuaraNo.Orm;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Media
{
    public class MimetypeHelper
    {
        public static MimetypeHelper Instance;
        #region DI
        public readonly EntityCollectionCache<MimetypeEntity> MimetypeCache;
        public readonly MimetypeDetectionHelper MimetypeDetection;
        public readonly ILock<MimetypeEntity, int> MimetypeEntityLock;
        public MimetypeHelper(MimetypeDetectionHelper mimetypeDetectionHelper, EntityCollectionCache<MimetypeEntity> mimetypeCache, ILock<MimetypeEntity, int> mimetypeEntityLock)
        {
            MimetypeDetection = mimetypeDetectionHelper;
            this.MimetypeCache = mimetypeCache;
            this.MimetypeEntityLock = mimetypeEntityLock;
        }
        #endregion
        #region Properties
        public virtual List<MimetypeEntity> List => MimetypeCache.Collection;
        #endregion
        #region Mimetype Detection Bindings
        public virtual FileType FindMimetype(FileInfo file) => MimetypeDetection.FindMimetype(file);
        public virtual FileType FindMimetypeItem(string mimetype) => MimetypeDetection.FindMimetypeItem(mimetype);
        /// <summary>
        /// A null id, or one not in the cached collection, gives null.
        /// </summary>
        public virtual FileType? FindMimetypeItem(uint? fkMimetype)
        {
            var mimetypeEntity = MimetypeCache.Collection.FirstOrDefault(e => e.Id == fkMimetype);
            if (mimetypeEntity != null)
            {
                return MimetypeDetection.FindMimetypeItem(mimetypeEntity.Mimetype);
            }
            return null;
        }
        #endregion Mimetype Detection Bindings

        #region Binding Tables methods
        protected List<uint>? _ImageList;
        /// <summary>
        /// Built on first use and then kept, so later changes to the cached collection do not reach
        /// this list.
        /// </summary>
        public virtual List<uint> ImageList => _ImageList ?? (_ImageList = MimetypeCache.Collection.ImageList());
        #endregion
        #region Methods
        public virtual MimetypeEntity? ValidateMimetypeInDB(EntityHelper entityHelper, string mimetype)
        {
            // A string that detection cannot match gives null, and nothing is written to the
            // table.
            var filetype = MimetypeDetection.FindMimetypeItem(mimetype);
            if (filetype != null)
            {
                return ValidateMimetypeInDB(entityHelper, filetype!);
            }
            return null;
        }

        /// <summary>
        /// Validates or creates a Mimetypeentity locked on it's own mimetype id
        /// </summary>
        /// <param name="entityHelper"></param>
        /// <param name="filetype"></param>
        /// <returns></returns>
        public virtual MimetypeEntity ValidateMimetypeInDB(EntityHelper entityHelper, FileType filetype)
        {
            // Assigned inside the lock callback and read after it returns.
            MimetypeEntity mimeEntity = null;
            MimetypeEntityLock.DefaultWaitForLock((int)filetype.eMimeType, (cancellation) =>
            {
                // The lookup and the insert share the lock on the type's enum value, so two
                // callers with the same type do not both insert.
                mimeEntity = entityHelper.FetchEntity<MimetypeEntity>(MimetypeFields.Mimetype == filetype.Mimetype.NormalizeResponse(MimetypeFields.Mimetype));
                // A fetched entity not marked as existing is treated as missing and replaced with
                // a new one.
                if (mimeEntity == null || !mimeEntity.IsExisting)
                {
                    mimeEntity = new MimetypeEntity
                    {
                        Mimetype = filetype.Mimetype.NormalizeResponse(MimetypeFields.Mimetype),
                        DateCreated = DateTime.Now,
                        DateModified = DateTime.Now,
                        Description = filetype.Mimetype.NormalizeResponse(MimetypeFields.Description),
                        HasTables = eMimetypeHasTable.None,
                        DefaultExtension = filetype.Extensions.FirstOrDefault()
                    };
                    // Types that carry data tables record whether they have one table or several,
                    // and whether they have a schema.
                    if (filetype.Tables)
                    {
                        mimeEntity.HasTables = filetype.DataTable.Multiple ? eMimetypeHasTable.Multiple : eMimetypeHasTable.Single;
                        mimeEntity.HasSchema = filetype.DataTable.HasSchema;
                    }
                    // A failed save throws rather than returning an unsaved entity.
                    if (entityHelper.Save(mimeEntity) == false)
                    {
                        throw new Exception("Can't save the mimetype");
                    }
                }
                else
                {
                    // Existing rows only get their default extension refreshed. DateModified and
                    // the save happen only when that change made the entity dirty.
                    mimeEntity.DefaultExtension = filetype.Extensions.FirstOrDefault();
                    if (mimeEntity.IsDirty)
                    {
                        mimeEntity.DateModified = DateTime.Now;
                        mimeEntity.Save(entityHelper);
                    }
                }
            });
            return mimeEntity;
        }

        public virtual MimetypeEntity? GetMimetypeEntity(EntityHelper entityHelper, string mimetype)
        {
            // The detected type goes to the insert-or-update; a string with no known type gives
            // null.
            return ValidateMimetypeInDB(entityHelper, mimetype);
        }

        #endregion

    }
}
