using QuaraNo.Cms.Resources;

namespace QuaraNo.Cms.Localization
{
    /// <summary>
    /// Required to recognize in frontend what attribute belongs to intern localization.
    /// </summary>
    /// <seealso cref="QuaraNo.Common.Localization.CommonDisplayNameAttribute" />
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class CmsDisplayNameAttribute : global::QuaraNo.Common.Localization.CommonDisplayNameAttribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CmsDisplayNameAttribute"/> class.
        /// </summary>
        public CmsDisplayNameAttribute() {
            // Fixes the resource type to CmsMessages, so the metadata provider resolves the name
            // through a localizer built for that type.
            this.ResourceType = typeof(CmsMessages);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CmsDisplayNameAttribute"/> class.
        /// </summary>
        /// <param name="Name">The name.</param>
        public CmsDisplayNameAttribute(string Name) : this() {
            // Chains to the parameterless constructor so the resource type is set here too.
            this.Name = Name;
        }
    }
}
