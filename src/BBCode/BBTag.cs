/*
 * Describes one BBCode tag for the parser: its key, how its content is treated, which parameter
 * form it takes, and how it renders, either through a Replace format string or an OnMatch
 * callback. The constructors that take a Replace string chain to the first one and so mark the tag
 * as a block with a closing tag. The callback constructors set their fields directly and leave
 * IsBlock and NoClosingTag false. MatchParameters filters the key-value pairs that SplitOnSpace
 * reads from the parameter text down to the keys listed in ParameterLimit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using QuaraNo.Cms.BBCode.Progressive;

namespace QuaraNo.Cms.BBCode
{
    public class BBTag
    {
        public string Key;

        /// <summary>
        /// When using eBBTagContent.Literal or eBBTagContent.Embed this is the replace string
        /// embed and literal uses StringBuilder.AppendFormat(string).
        /// Overloaded and single paraments not null, is sent as an argument, eg:
        /// - eBBTagParameters.Multiple -> results in $"<... data=\"{Dictionary}\">"
        /// - eBBTagParameters.Single -> results in $"<... data=\"{Value}\">"
        /// 
        /// parameters can be controled by parameterLimit 
        /// eg parametersLimit = \"attr,another\" ensures that only attr and another is included in the html tag
        /// </summary>
        public string Replace;
        /// <summary>
        /// When set, the parser drops the first newline after this tag, unless paragraph mode is
        /// on.
        /// </summary>
        public bool RemoveTrailingLF;
        public eBBTagContent Content;
        public eBBTagParameters Parameters;
        /// <summary>
        /// Holds lowercased parameter names. When null, MatchParameters returns null rather than
        /// filtering.
        /// </summary>
        public List<string> ParameterLimit;
        public BBCodeMatchParsingDelegate OnMatch;


        public bool IsBlock { get; set; }
        public bool NoClosingTag { get; set; }


        public BBTag(string k, string r)
        {
            Key = k;
            Replace = r;

            IsBlock = true;
            NoClosingTag = false;
        }

        public BBTag(string k, string r, eBBTagContent Content) : this(k, r) {
            this.Content = Content;
        }

        public BBTag(string k, string r, eBBTagContent Content, eBBTagParameters Parameters) 
            : this(k, r, Content) {
            this.Parameters = Parameters;
        }

        public BBTag(
            string k, 
            string r, 
            eBBTagContent Content, 
            eBBTagParameters Parameters,
            string ParameterList 
        ) : this(k, r, Content, Parameters) {

            ParameterLimit = new List<string>();

            // Names are lowercased but not trimmed, so "a, b" stores " b" with its leading space.
            foreach (var item in ParameterList.Split(',')) {
                ParameterLimit.Add(item.ToLower());
            }
        }

        public BBTag(
            string k,
            string r,
            eBBTagContent Content,
            eBBTagParameters Parameters,
            string[] ParameterList
        ) : this(k, r, Content, Parameters) {

            ParameterLimit = new List<string>();

            foreach (var item in ParameterList) {
                ParameterLimit.Add(item.ToLower());
            }
        }

        /// <summary>
        /// This constructor does not chain, so Replace stays null and IsBlock stays false.
        /// </summary>
        public BBTag(string k, eBBTagContent Content, eBBTagParameters Parameters, BBCodeMatchParsingDelegate callback) {
            Key = k;
            this.Content = Content;
            this.Parameters = Parameters;
            OnMatch = callback;
        }

        public BBTag(string k, eBBTagContent Content, eBBTagParameters Parameters, string[] ParameterList, BBCodeMatchParsingDelegate callback) {
            // A null list still leaves an empty, non-null limit, so MatchParameters then returns
            // an empty dictionary.
            ParameterLimit = new List<string>();

            if (ParameterList != null) {
                foreach (var item in ParameterList) {

                    ParameterLimit.Add(item.ToLower());
                }
            }

            Key = k;
            this.Content = Content;
            this.Parameters = Parameters;
            OnMatch = callback;
        }


        /// <summary>
        /// Returns the same tag so the call can be chained after construction.
        /// </summary>
        public BBTag RemoveTrailingLineFeed(bool val) {
            RemoveTrailingLF = val;

            return this;
        }


        public Dictionary<string, string> MatchParameters(string parameters) {
            if (ParameterLimit != null) {
                Dictionary<string, string> values = new Dictionary<string, string>();
                var pairs = SplitOnSpace(parameters);

                foreach (var pair in pairs) {
                    foreach (var k in ParameterLimit) {
                        // The comparison is case-sensitive against lowercased names, so only keys
                        // written in lowercase are kept.
                        if (pair.Key == k) {
                            // SplitOnSpace yields unique keys, so Add never meets a duplicate
                            // here.
                            values.Add(pair.Key, pair.Value.StripEncapsQuotes());
                            break;
                        }
                    }
                }

                return values;
            }
            else
                return null;
        }

        /// <summary> 
        /// Splits the parameter into components
        /// param1=value1 param2=value2
        /// "param1=value1 param2=value2"
        /// </summary>
        public Dictionary<string, string> SplitOnSpace(string parameters) {
            // For a=1 b="x y" c this yields a→1 and b→"x y" with the quotes kept; the trailing
            // bare c is dropped. A bare key followed by a space, as in "c d=1", is stored with an
            // empty value. Pairs with an empty key, such as "=x", are skipped.
            Dictionary<string, string> values = new Dictionary<string, string>();

            bool quoteActivated = false;
            bool escapeActivated = false;
            bool b_Key = true;
            string key = string.Empty;
            bool commit = false;
            var value = new StringBuilder();

            for (int i = 0; i < parameters.Length; i++) {
                // A commit is flagged by one character and carried out at the start of the next
                // iteration. A repeated key keeps the last value.
                if (commit) {
                    if (b_Key)
                        key = value.ToString();
                    if (key.Length > 0)
                        values[key] = (b_Key) ? string.Empty : value.ToString();
                    commit = false;
                    value.Remove(0, value.Length);
                    b_Key = true;
                    escapeActivated = false;
                    quoteActivated = false;
                    key = string.Empty;
                }

                var currentChar = parameters[i];

                // After a backslash, the next character is taken as written, so \" does not end a
                // quoted value; both characters stay in the value.
                if (!b_Key && escapeActivated) {
                    escapeActivated = false;

                    value.Append(currentChar);
                }
                else if (!b_Key && !escapeActivated && currentChar == '\\') {
                    escapeActivated = true;

                    value.Append(currentChar);
                }
                else if (!b_Key && quoteActivated && currentChar == '"') {
                    // The closing quote ends the value. It must be followed by a space or by the
                    // end of the text, otherwise an exception is thrown, and that space is
                    // skipped.
                    value.Append(currentChar);

                    commit = true;


                    if (i + 1 < parameters.Length && parameters[i + 1] != ' ')
                        throw new Exception("Invalid formating of quoted key+value pair");

                    i++;
                }
                else if (!b_Key && currentChar == '"' && !quoteActivated) {
                    quoteActivated = true;
                    value.Append(currentChar);
                }
                else if (currentChar == ' ' && !quoteActivated) {
                    commit = true;
                }
                else if (b_Key && currentChar == '=') {
                    key = value.ToString();
                    value.Remove(0, value.Length);
                    b_Key = false;
                }
                else {
                    value.Append(currentChar);
                }
            }

            // At the end only a pending key=value pair is stored; a trailing key with no '=' is
            // dropped.
            if (commit || !b_Key) {
                if (b_Key)
                    key = value.ToString();
                if (key.Length > 0)
                    values[key] = (b_Key) ? string.Empty : value.ToString();
            }

            return values;
        }
    }

}
