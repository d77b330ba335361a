namespace QuaraNo.Cms.Html;

/// <summary>
/// Members are sent to the client by their lower-case names, so renaming a member breaks the client
/// mapping.
/// </summary>
public enum AutoLoadMoreTemplateValueType
{
	/// <summary>
	/// value is true of false (unchecked)
	/// </summary>
	check,   // alignment center
	currencywithzero,   // alignment right, invariantculture
	currency,   // alignment right, shows euro: €9.999,99, decimals are shown if relevant, or sould always be shown when 'zero' = true
	valuta,   // alignment center    'Tooltip' ondersteund --> zie dynamicform
	percentage,   // alignment center, invariantculture
	datetime,   // alignment center, current culture, time is shown if relavant
	date,     // alignment center, current culture, time is not shown
	week,   // alignment center, current culture
	time,    // alignment center, current culture
	email
}

public enum AutoloadMoreLayout
{
	Default = 1,
	Flexrows = 2
}

/// <summary>
/// Serialized as its numeric value unless the options model applies a string converter.
/// </summary>
public enum CmsAutoloadMoreLoadAndUpdate
{
	Pager = 1,
	Replace = 2,
	Sync = 3
}

public abstract class AutoLoadMoreRendererBase
{
	private List<AutoLoadMoreTemplateItemModel> _template;
	/// <summary>
	/// Created on first access, so subclasses can always add to it; an empty list is serialized as
	/// [] instead of null.
	/// </summary>
	public List<AutoLoadMoreTemplateItemModel> Template => _template ??= [];
}
