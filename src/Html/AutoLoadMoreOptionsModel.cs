/*
 * Options for the auto-load-more list that mix plain values, nullable flags and
 * JavascriptExpressionModel members, which carry JavaScript callbacks as expressions rather than
 * as data.
 */
using System.Collections.Generic;

namespace QuaraNo.Cms.Html
{
    public class AutoLoadMoreOptionsModel
    {
        /// <summary>
        /// url, urlDetails and urlBeforeNew are typed object, so any value can be assigned and the
        /// type does not check its shape.
        /// </summary>
        public object url { get; set; }
        public object urlDetails { get; set; }
        public object urlBeforeNew { get; set; }
        public string uniqueField { get; set; }
        public string defaultParentClass { get; set; }
        public string defaultClass { get; set; }
        public bool? Header { get; set; }
        public string columnElement { get; set; }
        public string layout { get; set; }
        public string sorting { get; set; }
        public bool? direction { get; set; }
        /// <summary>
        /// template and hoverMenu start as null, not as empty lists, so code that reads them must
        /// handle null.
        /// </summary>
        public List<AutoLoadMoreTemplateItemModel> template { get; set; }
        public List<AutoloadMoreHoverIcon> hoverMenu { get; set; }
        /// <summary>
        /// form, formNew, formOptions and basedata are also typed object, so the compiler does not
        /// check what they hold.
        /// </summary>
        public object form { get; set; }
        public object formNew { get; set; }
        public object formOptions { get; set; }
        public bool? allowNew { get; set; }
        /// <summary>
        /// The enum is nullable, so the option can stay null instead of falling back to the enum's
        /// default member.
        /// </summary>
        public CmsAutoloadMoreLoadAndUpdate? loadAndUpdate { get; set; }
        public bool? initialLoad { get; set; }
        public bool? addHeader { get; set; }
        public object basedata { get; set; }
        /// <summary>
        /// This member and every member down to onFlexRowsSelector holds JavaScript code as a
        /// JavascriptExpressionModel rather than a plain value.
        /// </summary>
        public JavascriptExpressionModel scrollElement { get; set; }
        public JavascriptExpressionModel onLoadStart { get; set; }
        public JavascriptExpressionModel onLoadSucces { get; set; }
        public JavascriptExpressionModel onLoadDone { get; set; }
        public JavascriptExpressionModel onLoadError { get; set; }
        public JavascriptExpressionModel onBeforeCreate { get; set; }
        public JavascriptExpressionModel onBeforeNew { get; set; }
        public JavascriptExpressionModel onBeforeDetails { get; set; }
        public JavascriptExpressionModel renderHeader { get; set; }
        public JavascriptExpressionModel renderView { get; set; }
        public JavascriptExpressionModel renderDone { get; set; }
        public JavascriptExpressionModel renderViewDone { get; set; }
        public JavascriptExpressionModel beforeAddView { get; set; }
        public JavascriptExpressionModel initialLoadEmpty { get; set; }
        public JavascriptExpressionModel click { get; set; }
        public JavascriptExpressionModel onBeforeSend { get; set; }
        public JavascriptExpressionModel onViewForm { get; set; }
        public JavascriptExpressionModel onCloseForm { get; set; }
        public JavascriptExpressionModel onFlexRowsSelector { get; set; }
        /// <summary>
        /// A null flag leaves the choice unset, which is distinct from an explicit false.
        /// </summary>
        public bool? disableScrollLoading { get; set; }
        public bool? disableObserver { get; set; }
    }
}
