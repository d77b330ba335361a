/*
 * Gives where an external url was tracked from, with Unknown as the zero value.
 */
namespace QuaraNo.Cms.Entities;

public enum TrackExternalUrlSource
{
    Unknown = 0,
    RSS = 1,
    Mailing = 2,
    AccountRedirect = 3,
}
