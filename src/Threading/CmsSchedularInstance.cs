/*
 * Declares one call that runs with a request context and a moment in time.
 */
using System.Data.Common;

namespace QuaraNo.Cms.Threading;
public interface CmsSchedularInstance
{
    void Execute(CmsRequestContext context, DateTime moment);
}
