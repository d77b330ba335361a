/*
 * Renders [list] tags with [*] items as HTML ul or ol elements, in two ways. Analyze works on the
 * progressive parser's pre-split parts: it hands each item back to BBCodeProgressiveParser.Analyze
 * and wraps the collected li elements once the closing part is reached. ParseList works on the
 * Content string and splits it at each "[*]". Both write ol only when the style resolves to
 * Ordered, and both pass other named parameters through as attributes of the list element.
 */
using System;
using System.Collections.Generic;
using System.Text;
using QuaraNo.Cms.BBCode.Progressive;
using QuaraNo.Common;
using QuaraNo.Common.Extensions;
using QuaraNo.Common.Formatting;

namespace QuaraNo.Cms.BBCode
{
    public class ListTag : BBTag, BBTagCustomAnalyser
    {
        /// <summary>
        /// Only Style and ListStyle have a case of their own. Id, Class and any key that does not
        /// convert (Unknown) become attributes of the list element.
        /// </summary>
        public enum ListParameters
        {
            Unknown = 0,

            Id = 1,
            Class = 2,
            Style = 3,

            ListStyle = 4,
        }

        public enum ListStyle
        {
            /// <summary>
            /// Ordered and Numbered share the value 1, so either name compares equal to Ordered and
            /// selects ol.
            /// </summary>
            Ordered = 1,    Numbered = 1,
            Unordered = 2,
        }

        #region Constructors

        public ListTag(string k, string r) : base(k, r) { }
        public ListTag(string k, string r, eBBTagContent Content) : base(k, r, Content) { }
        public ListTag(string k, string r, eBBTagContent Content, eBBTagParameters Parameters) : base(k, r, Content, Parameters) { }
        public ListTag(string k, string r, eBBTagContent Content, eBBTagParameters Parameters, string ParameterList) : base(k, r, Content, Parameters, ParameterList) { }
        public ListTag(string k, string r, eBBTagContent Content, eBBTagParameters Parameters, string[] ParameterList) : base(k, r, Content, Parameters, ParameterList) { }

        public ListTag(string k, eBBTagContent Content, eBBTagParameters Parameters, BBCodeMatchParsingDelegate callback) : base(k, Content, Parameters, callback) { }
        public ListTag(string k, eBBTagContent Content, eBBTagParameters Parameters, string[] ParameterList, BBCodeMatchParsingDelegate callback) : base(k, Content, Parameters, ParameterList, callback) { }
        #endregion

        /// <summary>
        /// Writes the list into builder and returns the index of the part it stopped at, or -1 when
        /// an item pass fails before the closing tag. The first item pass's output is always
        /// discarded; it only moves partIndex. Later passes are kept as li only if they stop at a
        /// Close part or a ListItemSibling part. Otherwise their output is dropped and partIndex
        /// stays where it was.
        /// </summary>
        public int Analyze(BBCodeParserConfiguration tagSet, BBCodeContext context, StringBuilder builder, ReadOnlySpan<char> text, List<Part> parts, int partIndex, int level)
        {
            Dictionary<string, string> parameters = null;
            bool endTagFound = false;
            int liCount = 0;

            // Converting the parameters
            if (Parameters == eBBTagParameters.Multiple)
            {
                // The parameter text spans from this tag's part to the start of the next part.
                parameters = BBCodeStringExtension.MultipleParameters(text, parts[partIndex], parts[partIndex + 1].Index - parts[partIndex].Index);
            }

            Dictionary<string, string> listParameters = null;
            // With a single parameter, such as [list=1], a value that does not convert keeps the
            // Unordered default.
            ListStyle? style = ListStyle.Unordered;
            // [list=1] / [list=ordered]
            if (Parameters == eBBTagParameters.Single)
                style = ConvertValue.To<ListStyle?>(BBCodeStringExtension.SingleParameter(text, parts[partIndex], parts[partIndex + 1].Index - parts[partIndex].Index)) ?? style;

            if (!parameters.IsEmpty())
            {
                foreach (var parameter in parameters)
                {
                    switch (ConvertValue.To<ListParameters?>(parameter.Key) ?? ListParameters.Unknown)
                    {
                        case ListParameters.Style:
                        case ListParameters.ListStyle:
                            // A value that does not convert sets style to null, which later
                            // renders as ul.
                            style = ConvertValue.To<ListStyle?>(parameter.Value);
                            break;

                        default:
                            (listParameters ??= new Dictionary<string, string>()).Add(parameter.Key, parameter.Value);
                            break;
                    }
                }
            }

            do
            {
                var liBuilder = new StringBuilder();
                var afterLi = BBCodeProgressiveParser.Analyze(tagSet, context, parts, liBuilder, text, this, partIndex + 1, level + 1, null, true, returnOnListItem: true);
                if (afterLi < 0)
                {
                    break;
                }

                if (liCount++ == 0)
                {
                    partIndex = afterLi;
                    continue;
                }

                var afterLiPart = parts[afterLi];


                switch (afterLiPart.SegmentType)
                {
                    case ParserSegmentType.Close: // [/list]
                        builder.Append($"<li>{liBuilder.ToString()}</li>");
                        endTagFound = true;
                        partIndex = afterLi;
                        break;

                    case ParserSegmentType.ListItemSibling: // next [*]
                        builder.Append($"<li>{liBuilder.ToString()}</li>");
                        partIndex = afterLi;
                        break;

                    default:
                        break;
                }

            }
            while (!endTagFound);

            if (endTagFound)
            {
                if (Parameters == eBBTagParameters.Single)
                {
                    // The open tag is inserted at position 0 only after every item has been
                    // appended, so it ends up before them.
                    builder.Insert(0, QuaraNo.Common.Extensions.SimpleXmlTagGenerator.CreateOpenTag(style == ListStyle.Ordered ? "ol" : "ul", listParameters));
                    builder.Append(QuaraNo.Common.Extensions.SimpleXmlTagGenerator.CreateCloseTag(style == ListStyle.Ordered ? "ol" : "ul"));

                }
                else
                {
                    builder.Insert(0, QuaraNo.Common.Extensions.SimpleXmlTagGenerator.CreateOpenTag(style == ListStyle.Ordered ? "ol" : "ul", listParameters));
                    builder.Append(QuaraNo.Common.Extensions.SimpleXmlTagGenerator.CreateCloseTag(style == ListStyle.Ordered ? "ol" : "ul"));
                }

            }
            else
            {
                return -1;
            }

            return partIndex;
        }

        /// <summary>
        /// This is the callback form registered by DefaultTagSet. It appends the whole list to
        /// result, and empty or null Content appends nothing, not even an empty ul.
        /// </summary>
        public static void ParseList(BBTag List, string args, string Content, StringBuilder result, BBCodeParserConfiguration conf, BBCodeContext context, Dictionary<string, string> parameters)
        {

            if (string.IsNullOrEmpty(Content))
            {
                return;
            }

            Dictionary<string, string> listParameters = null;
            ListStyle? style = ListStyle.Unordered;

            if (!parameters.IsEmpty())
            {
                foreach (var parameter in parameters)
                {
                    switch (ConvertValue.To<ListParameters?>(parameter.Key) ?? ListParameters.Unknown)
                    {
                        case ListParameters.Style:
                        case ListParameters.ListStyle:
                            style = ConvertValue.To<ListStyle?>(parameter.Value);
                            break;

                        default:
                            (listParameters ??= new Dictionary<string, string>()).Add(parameter.Key, parameter.Value);
                            break;
                    }
                }
            }

            result.Append(QuaraNo.Common.Extensions.SimpleXmlTagGenerator.CreateOpenTag(style == ListStyle.Ordered ? "ol" : "ul", listParameters));

            // Each pass takes the text from one "[*]" up to the next one or the end, then sets i
            // so the next search starts at that marker; text before the first marker is skipped.
            // For "[*]a\n[*]b", the first item spans 3..5 and becomes "a" after trimming, i moves
            // to 5, and the second item is "b".
            for (int i = 0; i < Content.Length; i++)
            {
                string li; 
                int start = Content.IndexOf("[*]", i);
                // A marker with nothing after it ends the list without adding an empty item.
                if (start < 0 || start + 3 >= Content.Length)
                {
                    break;
                }

                int end = Content.IndexOf("[*]", start + 3);
                if (end < 0)
                {
                    end = Content.Length;
                }

                int liLength = end - (start + 3);


                li = Content.Substring(start + 3, liLength);


                // Only trailing \n characters are stripped; \r and spaces remain.
                while (li.Length > 0 && li.EndsWith("\n"))
                {
                    li = li.Substring(0, li.Length - 1);
                }

                result.Append("<li>");
                result.Append(li);
                result.Append("</li>");

                i = end-1;
            }

            // The close tag is written by hand and follows the same ol/ul test as the open tag, so
            // a null style closes with ul.
            if (style == ListStyle.Ordered)
            {
                result.Append("</ol>");
            }
            else
            {
                result.Append("</ul>");

            }
        }
    }
}
