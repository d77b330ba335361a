/*
 * Exception mapped to HTTP 404 Not Found; the overload taking a node name adds a message naming
 * that node.
 */
using QuaraNo.Cms.Common;
using QuaraNo.Common;

namespace QuaraNo.Cms
{
    public class NodeNotFoundException : CmsExceptionBase
    {
        public NodeNotFoundException() : base(HttpStatusCodes.NotFound)
        {
        }

        public NodeNotFoundException(string node) : base(HttpStatusCodes.NotFound, "Node " + node + " not found")
        {
        }
    }
}
