/*
 * Describes one compiled view by path, model type and class attributes, with an extension that
 * fetches all of them through the request's view descriptor service.
 */
namespace QuaraNo.Cms.Views;

public class ViewDescriptionModel
{
    /// <summary>
    /// Path to view. Without ~
    /// </summary>
    public string? Path { get; set; }
    public Type? ModelType { get; set; }

    public object[]? Attributes { get; set; }
}

public static class ViewDescriptorExtensions
{

    public static List<ViewDescriptionModel> GetAllCompiledViews(this CmsRequestContext requestContext)
    {
        return requestContext.GetService<ICmsViewDescriptorService>().GetAllCompiledViews();
    }
}
