/*
 * Form options where each nullable flag can stay null, which is distinct from an explicit false.
 */
namespace QuaraNo.Cms.Html
{
    public class AutoLoadMoreFormOptionsModel
    {
        public bool? validation { get; set; }

        public bool? trackChanges { get; set; }

        public JavascriptExpressionModel onBeforeSend { get; set; }

        public JavascriptExpressionModel events { get; set; }
    }
}
