using System.Text;
using QuaraNo.Common.Formatting;

namespace QuaraNo.Cms.BBCode.Progressive
{
    /// <summary>
    /// Custom analysers are not included in the library.
    /// </summary>
    public interface BBTagCustomAnalyser
    {
        public int Analyze(BBCodeParserConfiguration tagSet, BBCodeContext context, StringBuilder result, ReadOnlySpan<char> text, List<Part> parts, int partIndex, int level);
    }
}
