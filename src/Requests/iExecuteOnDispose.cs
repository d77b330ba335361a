/*
 * Declares one action that runs with a request context.
 */
namespace QuaraNo.Cms.Requests;
public interface iExecuteOnDispose
{
    void Execute(CmsRequestContext requestContext);
}
