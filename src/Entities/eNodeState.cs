using QuaraNo.Common;

namespace QuaraNo.Cms.Entities;


public enum eNodeState
{
    /// <summary>
    /// Draft is the default and is 0, so a node with no state set counts as a draft.
    /// </summary>
    [EnumDefaultValue]
    Draft = 0,
    /// <summary> node is published, it will be displayed on the page for the public</summary> 
    Publish = 1,
    /// <summary> deleted, a deleted node can be eihter forever deleted within the CMS or able to restore</summary> 
    Deleted = 2,
    /// <summary> not yet published, the node is on the scheduled stack to be published</summary> 
    Pending = 3,
}
