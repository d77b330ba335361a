/*
 * Collects distinct CSS class names in insertion order and renders them as one space-separated
 * string; Add and Clear return the container so calls can be chained.
 */
using System;
using System.Collections.Generic;
using System.Text;


namespace QuaraNo.Cms.Html
{
	public class CssClassContainer
	{
		private readonly List<string> classes = new List<string>();

		public CssClassContainer Clear()
		{
			classes.Clear();
			return this;
		}

		public CssClassContainer Add(string className)
		{
			className = className.Slim();
			// Names that Slim leaves null or empty are dropped, and repeats are matched exactly
			// and case-sensitively, so Add("a").Add("a") renders "a".
			if (!String.IsNullOrEmpty(className) && !classes.Contains(className))
			{
				classes.Add(className);
			}
			return this;
		}

		public override string ToString()
		{
			var s = new StringBuilder();
			foreach (string c in classes)
			{
				// The separator goes only between entries, so an empty container renders "".
				if (s.Length > 0)
					s.Append(" ");
				s.Append(c);
			}
			return s.ToString();
		}
	}
}
