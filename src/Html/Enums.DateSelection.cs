/*
 * Gives which dates a date selection allows; Unknown is the default.
 */
namespace QuaraNo.Cms.Html;

public enum DateSelection
{
    [QuaraNo.Common.EnumDefaultValue]
    Unknown = 0,
    TodayAndFuture = 1,
    Future = 2,
    Past = 3,
}
