namespace QuaraNo.Cms;

/// <summary>
/// For use with classList / css
/// </summary>
public enum CssAlign {
	/// <summary>
	/// Lowercase names so ToString() gives the CSS class names directly.
	/// </summary>
	left,center,right}
