/*
 * Extends the view helper defaults with settable client module, script and style paths, and groups
 * one module's view path, scripts and styles.
 */
namespace QuaraNo.Cms
{
	public partial interface ICmsViewHelperDefaults
	{
		ClientModulePathContainer? DefaultModules { get; set; }
		ScriptPathContainer? DefaultScripts { get; set; }
		CssPathContainer? DefaultStyles { get; set; }
	}

	public class ClientModulePathContainer
	{
		public virtual string? DefaultModuleViewPath { get; set; }
		public virtual JavascriptPathContainer? Javascript { get; set; }
		public virtual CssPathContainer? Styles { get; set; }
	}
}
