/*
 * Checks whether a named view exists and lists all compiled views.
 */
namespace QuaraNo.Cms.Views;
public interface ICmsViewDescriptorService
{
    bool ViewExists(string view);
    List<ViewDescriptionModel> GetAllCompiledViews();
}
