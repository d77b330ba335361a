/*
 * Marks an element with how its dynamic form view's data binding is nested, at most once per
 * target.
 */
using System;
using System.Linq;

namespace QuaraNo.Cms.Html
{
	[AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
	public class DynamicFormViewAttribute: Attribute
	{
		public virtual DynamicFormNestedDataBinding NestedDataBinding { get; set; }
	}
}
