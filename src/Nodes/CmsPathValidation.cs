/*
 * Gives the result of a path check. Ok is 0, NotPublished is 1, and both path errors are negative.
 */
namespace QuaraNo.Cms.Nodes;

public enum CmsPathValidation
{
    Ok = 0,
    NotPublished = 1,
    PathExistsInDomain = -2,
    ParentNotFound = -3,
}
