/*
 * Gives the nested form binding mode; None and Direct both equal 0.
 */
namespace QuaraNo.Cms.Html;

public enum DynamicFormNestedDataBinding
{
    None = 0,
    Direct = 0,
    Inherit = 1,

}
