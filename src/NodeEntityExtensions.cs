/*
 * Copies a node into a new entity with its id cleared, a fresh creation time, and PkLinked set to
 * the source node's id.
 */
using System;
using QuaraNo.Cms.Entities;

namespace QuaraNo.Cms
{
    public static class NodeEntityExtensions
    {
        public static NodeEntity AsNew(this NodeEntity node)
        {
            var newNode = new NodeEntity();
            newNode.SetValues(node);
            newNode.SetValue(NodeFields.Id.Field, null);
            newNode.DateCreated = DateTime.Now;
            newNode.PkLinked = node.Id;
            return newNode;
        }
    }
}
