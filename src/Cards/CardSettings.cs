using Microsoft.Extensions.Configuration;
using QuaraNo.Common;
using QuaraNo.Common.Configuration;

namespace QuaraNo.Cms.Cards
{
    
    /// <summary>
    /// Card options read from the "cms" configuration section.
    /// </summary>
    public class CardSettings : SettingsHelperBase
    {
        public CardSettings(IConfiguration configuration) : base("cms", configuration) { }
        
        /// <summary>
        /// When no value is configured, this defaults to true.
        /// </summary>
        [ConfigurationSetting(AppSetting = "cards_show_empty", DefaultValue = true)]
        public bool ShowEmptyCard { get; set; } 
    }
}
