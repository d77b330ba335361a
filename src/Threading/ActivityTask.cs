/*
 * An activity that runs against a request context, with a settable task identifier and a boolean
 * result.
 */
using QuaraNo.Cms.Activities;

namespace QuaraNo.Cms.Threading;

public interface ActivityTask : iActivity
{
    bool ExecuteTask(CmsRequestContext requestContext);
    string TaskID { get; set; }
}
