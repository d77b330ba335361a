/*
 * Queues single tasks or lists of tasks with a request context, and can stop.
 */
namespace QuaraNo.Cms.Threading;
public interface iCmsTaskHelper
{
    void Stop();
    void Add(CmsRequestContext requestContext, ActivityTask task);
    void Add(CmsRequestContext requestContext, List<ActivityTask> taskList);
}
