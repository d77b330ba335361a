/*
 * Gives how many tables a mimetype has: None (the marked default, 0), Single or Multiple.
 */
namespace QuaraNo.Cms.Entities;

public enum eMimetypeHasTable
{
    [QuaraNo.Common.EnumDefaultValue]
    None = 0,
    Single = 1,
    Multiple = 2,
}
