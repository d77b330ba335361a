namespace QuaraNo.Cms.Html;

public class AutoLoadMoreTemplateItemModel
{
	public string label { get; set; }

	/// <summary>
	/// Already formatted as a percentage string, for example "25.0%", or null when no width was
	/// given.
	/// </summary>
	public string width { get; set; }

	/// <summary>
	/// Null for script-rendered columns, which use render or renderControl instead.
	/// </summary>
	public string data { get; set; }

	/// <summary>
	/// Bepaald de manier van bewerkingsvorm en uitlijning van data, geheel optioneel. default == null
	/// </summary>
	[Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
	public AutoLoadMoreTemplateValueType? valuetype { get; set; }

	public CssAlign? align { get; set; }

	public JavascriptExpressionModel render { get; set; }
	public JavascriptExpressionModel renderControl { get; set; }

	public string cssClass { get; set; }

	/// <summary>
	/// Default null. Wanneer ingevuld kan gebruiker binnen template sorteren.
	/// </summary>
	public string sortable { get; set; }

	/// <summary>
	/// Default false. Alleen wanneer veld verschillende regels kan renderen. Verschilt per implementatie.
	/// </summary>
	public bool? wrap { get; set; }

	/// <summary>
	/// Een CSS wert dat aangeeft wat minimale breedte van een veld is voordat het kolom onder de andere kolommen wordt geformout. value = "none" om uit te zetten
	/// </summary>
	public string minWidth { get; set; }
	public bool? fill { get; set; }

	public JavascriptExpressionModel onRenderDone { get; set; }
}
