/*
 * Makes sure the dictionary has both an alt and a title entry, and changes it in place. When only
 * one of them has a non-empty value, that value is written under the other key. When neither has
 * one, both keys get the fallback. When both are present nothing changes, and the same dictionary
 * instance is returned.
 */
namespace QuaraNo.Cms.BBCode.Extensions;

public static class AttributesExtension {
    //alt or title only, and neither.
    public static Dictionary<string,string> NormalizeAltTitle(this Dictionary<string,string> attributes, string fallback) {

        string preferAlt = null;
        string secondaryTitle = null;
        
        foreach (var (index, value) in attributes) {
            
            // Only keys that convert to Alt or Title are recorded; all other attributes are left
            // as they are.
            var att = QuaraNo.Common.ConvertValue.To<HtmlAltTitleAttributes>(index);
            switch (att) {
                case HtmlAltTitleAttributes.Alt: {
                    preferAlt = value;
                    break;
                }
                case HtmlAltTitleAttributes.Title: {
                    secondaryTitle = value;
                    break;
                }
            }
        }
        
        if (!string.IsNullOrEmpty(preferAlt) && string.IsNullOrEmpty(secondaryTitle)) {
            attributes.AddOrReplace("title", preferAlt);
        } else if (string.IsNullOrEmpty(preferAlt) && !string.IsNullOrEmpty(secondaryTitle)) {
            attributes.AddOrReplace("alt", secondaryTitle);
        } else if (string.IsNullOrEmpty(preferAlt) && string.IsNullOrEmpty(secondaryTitle)) {
            attributes.AddOrReplace("alt", fallback);
            attributes.AddOrReplace("title",fallback);
        }
        
        
        return attributes;
    }
    
}
