using QuaraNo.Common;

namespace QuaraNo.Cms.BBCode
{
    /// <summary>
    /// Callback that writes the rendered HTML for one matched tag into result.
    /// </summary>
    public delegate void BBCodeMatchParsingDelegate(BBTag Table, string args, string Content, System.Text.StringBuilder result, BBCodeParserConfiguration conf, BBCodeContext? context = null, Dictionary<string, string>? parameters = null);

    /// <summary>
    /// How many arguments a tag accepts.
    /// </summary>
    public enum eBBTagParameters
    {
        None,
        Single,
        Multiple,
        Custom,
    }

    /// <summary>
    /// How a tag's inner content is handled: none, kept as literal text, embedded, or given to a
    /// custom parser.
    /// </summary>
    public enum eBBTagContent
    {
        NoContent,
        Literal,
        Embed,
        CustomParser,
    }

    /// <summary>
    /// Defined sets of BBCodes
    /// 
    /// Default is QuaraNo.Cms.BBCode default
    /// Willow is a special set for managed software
    /// Forum is special set for use in forums (limited to fancy message stuff)
    /// 
    /// Default set are applied first and the other sets will override eventual default settings.
    /// 
    /// </summary>
    public enum eWillowBBCodeSet
    {
        [EnumDefaultValue]
        Default,
        Willow,
        Forum,
    }
}
