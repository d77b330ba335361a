/*
 * Starts work with a request context and a cancellation token.
 */
namespace QuaraNo.Cms.Threading;
public interface iThreadingHelperThread
{
    void Start(CmsRequestContext requestContext, CancellationToken cancellation);
}
