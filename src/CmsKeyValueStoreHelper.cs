/*
 * Reads and writes labelled string values in the storage table, either as global entries (a null
 * domain key) or scoped to one domain, and can store objects as JSON. Overloads without an
 * EntityHelper create one, dispose it when done, and forward to the overloads that take one. Every
 * read and write finds the row by matching both Label and FkDomain, so the same key can hold
 * separate global and per-domain values. Deserialize and SetSerialized wrap Get-style lookups and
 * Set with Newtonsoft.Json conversion.
 */
using Newtonsoft.Json;
using System;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Entities;
using QuaraNo.Common;
using QuaraNo.Orm;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms;

public class CmsKeyValueStoreHelper
{
    #region string values

    public virtual string? Get(string key)
    {
        using EntityHelper entityHelper = EntityHelper.Create();
        return Get(entityHelper, key);
    }

    /// <summary>
    /// Matching FkDomain against null selects only the global entry, never a domain-scoped row with
    /// the same label.
    /// </summary>
    public virtual string? Get(EntityHelper entityHelper, string key)
    {
        var storageEntity = entityHelper.FetchEntity<StorageEntity>(StorageFields.Label == key & StorageFields.FkDomain == null);
        return storageEntity?.Value;
    }

    /// <summary>
    /// When no row exists, the null string is still passed to To&lt;T&gt;. This differs from the
    /// domain overload, which returns default without converting.
    /// </summary>
    public virtual T? Get<T>(EntityHelper entityHelper, string key)
    {
        var strg = Get(entityHelper, key);
        return strg.To<T>();
    }

    /// <summary>
    /// The domain must not be null, because its Id is read directly to build the filter.
    /// </summary>
    public virtual string? Get(IDomainEntity domain, string key)
    {
        using EntityHelper entityHelper = EntityHelper.Create();
        var storageEntity = entityHelper.FetchEntity<StorageEntity>(StorageFields.Label == key & StorageFields.FkDomain == domain.Id);
        return storageEntity?.Value;
    }

    public virtual T? Get<T>(string key)
    {
        using var entityHelper = EntityHelper.Create();
        return Get<T>(entityHelper, key);
    }

    public virtual string? Get(EntityHelper entityHelper, IDomainEntity domain, string key)
    {
        var storageEntity = entityHelper.FetchEntity<StorageEntity>(StorageFields.Label == key & StorageFields.FkDomain == domain.Id);
        return storageEntity?.Value;
    }

    public virtual T? Get<T>(EntityHelper entityHelper, IDomainEntity domain, string key)
    {
        var storageEntity = entityHelper.FetchEntity<StorageEntity>(StorageFields.Label == key & StorageFields.FkDomain == domain.Id);
        // Returns default for a missing row and only converts the Value of a row that was found.
        return storageEntity == null ? default : storageEntity.Value.To<T>();
    }

    public virtual T? Deserialize<T>(string key) where T : class, new()
    {
        using var entityHelper = EntityHelper.Create();
        // The explicit (uint?) cast picks the fkDomain overload, so a null domain reads the global
        // entry.
        return Deserialize<T>(entityHelper, (uint?)null, key);
    }

    public virtual T? Deserialize<T>(EntityHelper entityHelper, string key) where T : class, new()
        => Deserialize<T>(entityHelper, (uint?)null, key);

    public virtual T? Deserialize<T>(EntityHelper entityHelper, IDomainEntity? domain, string key) where T : class, new()
        => Deserialize<T>(entityHelper, domain?.Id, key);

    /// <summary>
    /// A null fkDomain reads the global entry. A missing row, or one with a null Value, returns
    /// null without calling the deserializer.
    /// </summary>
    public virtual T? Deserialize<T>(EntityHelper entityHelper, uint? fkDomain, string key) where T : class, new()
    {
        var storageEntity = entityHelper.FetchEntity<StorageEntity>(StorageFields.Label == key & StorageFields.FkDomain == fkDomain);
        if (storageEntity?.Value is null)
            return null;

        // Value was checked for null just above, so the deserializer always gets a non-null JSON
        // string.
        return JsonConvert.DeserializeObject<T>(storageEntity?.Value);
    }

    public virtual void Set(string key, string? value)
    {
        using var entityHelper = EntityHelper.Create();
        Set(entityHelper, (uint?)null, key, value);
    }

    public virtual void Set(EntityHelper entityHelper, string key, string? value)
        => Set(entityHelper, (uint?)null, key, value);

    /// <summary>
    /// A null domain yields a null Id, so the value is written to the global entry.
    /// </summary>
    public virtual void Set(IDomainEntity domain, string key, string? value)
    {
        using var entityHelper = EntityHelper.Create();
        Set(entityHelper, domain?.Id, key, value);
    }

    public virtual void Set(EntityHelper entityHelper, IDomainEntity? domain, string key, string? value)
        => Set(entityHelper, domain?.Id, key, value);

    /// <summary>
    /// Upserts one row by Label and FkDomain. For example, Set(helper, 5, "k", "x") updates the row
    /// for domain 5 if it exists; otherwise it builds a new one with DateCreated set to now.
    /// </summary>
    public virtual void Set(EntityHelper entityHelper, uint? fkDomain, string key, string? value)
    {
        var entity = entityHelper.FetchEntity<StorageEntity>(StorageFields.Label == key & StorageFields.FkDomain == fkDomain) ?? new()
        {
            FkDomain = fkDomain,
            Label = key,
            DateCreated = DateTime.Now
        };

        entity.Value = value;

        // If assigning Value leaves the entity not dirty, nothing is saved and DateModified keeps
        // its old value.
        if (!entity.IsDirty)
            return;

        entity.DateModified = DateTime.Now;
        entity.Save(entityHelper);
    }

    public virtual void SetSerialized(string key, object? value)
    {
        using var entityHelper = EntityHelper.Create();
        SetSerialized(entityHelper, (uint?)null, key, value);
    }

    public virtual void SetSerialized(EntityHelper entityHelper, string key, object? value)
        => SetSerialized(entityHelper, (uint?)null, key, value);

    public virtual void SetSerialized(EntityHelper entityHelper, IDomainEntity? domain, string key, object? value)
        => SetSerialized(entityHelper, domain?.Id, key, value);

    /// <summary>
    /// A null object is stored as a null Value, which Deserialize then reads back as null.
    /// </summary>
    public virtual void SetSerialized(EntityHelper entityHelper, uint? fkDomain, string key, object? value)
        => Set(entityHelper, fkDomain, key, value != null ? JsonConvert.SerializeObject(value) : null);

    #endregion
}
