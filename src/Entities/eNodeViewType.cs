/*
 * Gives the kind of view a node view record is, from View (0) to Section (3).
 */
namespace QuaraNo.Cms.Entities;

public enum eNodeViewType
{
    View = 0,
    Layout = 1,
    Action = 2,
    Section = 3,	
}
