/*
 * Gives each request context one shared SchemaOrgContainer through its Storage, created on first
 * use; the overload taking an item also adds it, skipping null.
 */
namespace QuaraNo.Cms.SchemaOrg;

public static class SchemaOrgRequestContextExtensions
{
    public static SchemaOrgContainer SchemaOrgContainer(this CmsRequestContext requestContext, StructuredMarkup item)
    {
        var container = requestContext.Storage<SchemaOrgContainer>(() => new SchemaOrgContainer());
        container.Add(item);
        
        return container;
    }

    public static SchemaOrgContainer SchemaOrgContainer(this CmsRequestContext requestContext)
    {
        return requestContext.Storage<SchemaOrgContainer>(() => new SchemaOrgContainer());
    }
}
