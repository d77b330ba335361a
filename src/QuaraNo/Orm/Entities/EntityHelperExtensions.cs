/*
 * Adds paging and query-building shortcuts on top of EntityHelper's fetch methods. Every overload
 * turns an optional pager into the query's limit the same way: pages count from 1, and a null
 * pager or a page of 0 or less leaves the limit untouched. The condition and order overloads build
 * a fresh Query, taking the table from an instance of T or from the first projected field, and
 * hand it to the Query-taking overloads.
 */
namespace QuaraNo.Orm.Entities;

public static class EntityHelperExtensions
{
    public static List<T> FetchCollection<T>(this EntityHelper entityHelper, ICondition conditions, OrderByCollection orderBy, Cms.iPagerModel? pager) where T : iEntity, new()
    {
        // A new T is created only to read its metadata table.
        T current = new T();

        Query query = new Query();
        query.Table = current.MetaDataTable;

        // A null condition or order simply leaves that part of the query empty.
        if (conditions != null)
        {
            query.Conditions.Add(conditions);
        }

        if (orderBy != null)
        {
            query.OrderBy.Add(orderBy);
        }

        return entityHelper.FetchCollection<T>(query, pager);
    }

    public static List<T> FetchCollection<T>(this EntityHelper entityHelper, Query query, Cms.iPagerModel? pager) where T : iEntity, new()
    {
        //Pager
        if (pager != null && pager.Page > 0)
        {
            // Example: page 3 with page size 20 gives StartRow 40 and MaxRows 20.
            query.Limit.StartRow = (int)((pager.Page - 1) * pager.PageSize);
            query.Limit.MaxRows = (int)pager.PageSize;
        }

        return entityHelper.FetchEntitiesByQuery<T>(query);
    }

    public static List<T> FetchProjection<T>(this EntityHelper entityHelper, EntityProjectorMapping<T> mapping, ICondition conditions, Cms.iPagerModel? pager) where T : new()
    {
        if (conditions == null)
        {
            throw new Exception("Fetch projection without a condition is not possible");
        }
        // Reading the first field throws when the mapping has no fields; the tables of the other
        // fields are not checked.
        var table = mapping.Fields()[0].Parent;
        if (table == null)
        {
            throw new Exception("Fetch projection cant determine table");
        }

        Query query = new Query();
        query.Table = table;
        query.Conditions.Add(conditions);

        return entityHelper.FetchProjection(mapping, query, pager);
    }

    public static List<T> FetchProjection<T>(this EntityHelper entityHelper, EntityProjectorMapping<T> mapping, OrderByCollection orderBy, Cms.iPagerModel? pager) where T : new()
    {
        if (orderBy == null)
        {
            throw new Exception("Fetch projection without an order is not possible");
        }

        var table = mapping.Fields()[0].Parent;
        if (table == null)
        {
            throw new Exception("Fetch projection cant determine table");
        }

        Query query = new Query();
        query.Table = table;
        // All mapped fields become the selected columns before ordering is added.
        query.AddField(mapping.Fields());
        query.OrderBy.Add(orderBy);

        return entityHelper.FetchProjection(mapping, query, pager);
    }

    public static List<T> FetchListSingleField<T>(this EntityHelper entityHelper, iEntityField field, Query query, Cms.iPagerModel? pager)
    {
        // The pager is written into the caller's query object, so reusing that query keeps the
        // limit.
        UsePager(query, pager);

        return entityHelper.FetchListSingleField<T>(field, query);
    }

    public static List<T> FetchListSingleField<T>(this EntityHelper entityHelper, iMetaDataField imdf, Query query, Cms.iPagerModel? pager)
    {
        UsePager(query, pager);

        return entityHelper.FetchListSingleField<T>(imdf, query);
    }

    public static List<T> FetchProjection<T>(this EntityHelper entityHelper, EntityProjectorMapping<T> mapping, Query query, Cms.iPagerModel? pager) where T : new()
    {
        UsePager(query, pager);

        // The limit is set on query first, then query.Parameters are passed to Query.Create, and
        // its result is what gets fetched.
        var elements = Query.Create(query.Parameters);

        return entityHelper.FetchProjection(mapping, elements);
    }

    public static Query UsePager(this Query query, Cms.iPagerModel? pager)
    {
        if (pager != null)
        {
            //Pager
            if (pager.Page > 0)
            {
                query.Limit.StartRow = (int)((pager.Page - 1) * pager.PageSize);
                query.Limit.MaxRows = (int)pager.PageSize;
            }
        }

        return query;
    }

    /// <summary>
    /// Paging matches UsePager, and a null pager is accepted even though the parameter is not
    /// declared nullable.
    /// </summary>
    public static void FetchWithDelegate(this EntityHelper entityHelper, Query query, Cms.iPagerModel pager, FetchDelegate fetchCallback)
    {
        if (pager != null)
        {
            //Pager
            if (pager.Page > 0)
            {
                query.Limit.StartRow = (int)((pager.Page - 1) * pager.PageSize);
                query.Limit.MaxRows = (int)pager.PageSize;
            }
        }

        entityHelper.FetchWithDelegate(query, fetchCallback);
    }

}
