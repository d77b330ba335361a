using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;


namespace QuaraNo.Cms.Html
{
	public class DynamicFormContainer
	{
		public virtual string Id { get; set; }

		public virtual string View { get; set; }

		public virtual object data { get; set; }

		public virtual object formData { get; set; }

		/// <summary>
		/// Written as the enum member's name, not its number, so client scripts can compare by
		/// text; null leaves the encoding unset.
		/// </summary>
		[JsonConverter(typeof(StringEnumConverter))]
		public virtual FormViewEncoding? Enc { get; set; }

		public virtual string UID { get; set; }

		public virtual bool HtmlEncoded { get; set; }

		/// <summary>
		/// Nullable flags let the client tell an unset option from an explicit false.
		/// </summary>
		public virtual bool? CSRFToken { get; set; }

		public virtual bool? trackChanges { get; set; }

		public virtual bool? validation { get; set; }

		public virtual JavascriptExpressionModel onBeforeSend { get; set; }
		
		public virtual List<string> Scripts { get; set; }
		
		public virtual List<string> Modules { get; set; }

		public virtual List<string> Css { get; set;}

		/// <summary>
		/// Used when we need to nest the view's ViewModel data so that it is nested in $data of the parent view
		/// </summary>
		[JsonProperty("nestedDataBinding")]
		public virtual string NestedDataBinding { get; set; }
	}
}
