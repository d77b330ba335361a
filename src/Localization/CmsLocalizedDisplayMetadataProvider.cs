using System.Collections.Concurrent;
using System.ComponentModel;
using Microsoft.AspNetCore.Mvc.ModelBinding.Metadata;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Localization;
using QuaraNo.Cms.Resources;
using QuaraNo.Common.Localization;

namespace QuaraNo.Cms.Localization
{
    /// <summary>
    /// Provides localized DisplayName attributes for the models.
    /// </summary>
    public class CmsLocalizedDisplayMetadataProvider : IDisplayMetadataProvider
    {
        /// <summary>
        /// The localized string factory.
        /// </summary>
        protected readonly IStringLocalizerFactory stringLocalizerFactory;
        /// <summary>
        /// The string localizer bound to <see cref="CmsMessages"/>.
        /// </summary>
        protected readonly IStringLocalizer defaultStringLocalizer;

        /// <summary>
        /// Initializes a new instance of the <see cref="CmsLocalizedDisplayMetadataProvider" /> class.
        /// </summary>
        /// <param name="services">The services.</param>
        public CmsLocalizedDisplayMetadataProvider(Microsoft.Extensions.DependencyInjection.IServiceCollection services) {
            // A separate service provider is built from the collection, and the localizer factory
            // is resolved once, at construction.
            stringLocalizerFactory = services.BuildServiceProvider().GetService<IStringLocalizerFactory>();
            // Fallback localizer for attributes that carry no resource type of their own.
            defaultStringLocalizer = this.stringLocalizerFactory.Create(typeof(CmsMessages));
        }

        /// <summary>
        /// Cache of string localizers keyed by localizer type.
        /// </summary>
        private ConcurrentDictionary<Type, IStringLocalizer> cacheLocalizersByType = new ConcurrentDictionary<Type, IStringLocalizer>();


        /// <summary>
        /// Sets <see cref="Microsoft.AspNetCore.Mvc.ModelBinding.Metadata.DisplayMetadata.DisplayName" /> for <see cref="ModelMetadata"/>
        /// properties.
        /// </summary>
        /// <param name="context">A <see cref="Microsoft.AspNetCore.Mvc.ModelBinding.Metadata.DisplayMetadataProviderContext" /> for the property.
        /// </param>
        public virtual void CreateDisplayMetadata(DisplayMetadataProviderContext context)
        {
            var attributes = context.Attributes;
            var modelMetadata = context.DisplayMetadata;

            var propertyName = context.Key.Name;
            var display = default(CommonDisplayNameAttribute);
            DisplayNameAttribute displayName = null;
            var obsoleteDisplay = default(System.ComponentModel.DataAnnotations.DisplayAttribute);
            // The first CommonDisplayNameAttribute ends the scan. The first DisplayNameAttribute
            // and the first DisplayAttribute found before it are kept.
            foreach (object attribute in attributes) {
                if ((display = attribute as CommonDisplayNameAttribute) != null) {
                    break;
                }
                if (displayName == null) {
                    // An attribute taken as a DisplayNameAttribute is not also tested as a
                    // DisplayAttribute.
                    if ((displayName = attribute as DisplayNameAttribute) != null)
                        continue;
                }
                if (obsoleteDisplay == null) {
                    obsoleteDisplay = attribute as System.ComponentModel.DataAnnotations.DisplayAttribute;
                }
            }

            // Precedence: common attribute, then DisplayName, then Display, then the bare property
            // name. Each step returns false when its key is missing from the resources, so the
            // next one is tried.
            if ((display != null && UseCommonDisplayNameAttribute(propertyName, modelMetadata, display)) ||
                (displayName != null && UseDisplayNameAttribute(propertyName, modelMetadata, displayName)) ||
                (obsoleteDisplay != null && UseDisplayAttribute(propertyName, modelMetadata, obsoleteDisplay)) ||
                SetByPropertyName(propertyName, modelMetadata)
            ) {
                return;
            }
        }

        /// <summary>
        /// Sets <see cref="Microsoft.AspNetCore.Mvc.ModelBinding.Metadata.DisplayMetadata.DisplayName" /> from
        /// <see cref="CommonDisplayNameAttribute"/>.
        /// </summary>
        /// <param name="propertyName">Property name to be set as <see cref="DisplayMetadata.DisplayName"/> if the attribute is <c>null</c>.</param>
        /// <param name="modelMetadata"><see cref="DisplayMetadata"/> for the property.</param>
        /// <param name="attribute">
        /// Instance of <see cref="CommonDisplayNameAttribute"/> or a subclass, or <c>null</c> if not
        /// found during provider construction.
        /// </param>
        /// <returns>
        /// A value that indicates whether the display metadata has been set.
        /// </returns>
        /// <seealso cref="UseDisplayAttribute(string, DisplayMetadata, System.ComponentModel.DataAnnotations.DisplayAttribute)"/>
        protected virtual bool UseCommonDisplayNameAttribute(
            string propertyName,
            DisplayMetadata modelMetadata,
            CommonDisplayNameAttribute attribute) {

            if (attribute is null) {
                return false;
            }

            // Without a resource type, the key is looked up in the CmsMessages localizer.
            if (attribute.ResourceType == null) {
                return SetDisplayNameFromDefaultLocalizer(modelMetadata, attribute.Name);
            }

            return SetDisplayNameFromLocalizer(
                modelMetadata,
                attribute.ResourceType,
                attribute.Name);
        }

        /// <summary>
        /// Sets <see cref="Microsoft.AspNetCore.Mvc.ModelBinding.Metadata.DisplayMetadata.DisplayName" /> from
        /// <see cref="System.ComponentModel.DataAnnotations.DisplayAttribute"/>.
        /// </summary>
        /// <param name="propertyName">Property name to be set as <see cref="DisplayMetadata.DisplayName"/> if the attribute is <c>null</c>.</param>
        /// <param name="modelMetadata"><see cref="DisplayMetadata"/> for the property.</param>
        /// <param name="attribute">
        /// Instance of <see cref="System.ComponentModel.DataAnnotations.DisplayAttribute"/> or a subclass, or <c>null</c> if not
        /// found during provider construction.
        /// </param>
        /// <returns>
        /// A value that indicates whether the display metadata has been set.
        /// </returns>
        protected virtual bool UseDisplayAttribute(
            string propertyName,
            DisplayMetadata modelMetadata,
            System.ComponentModel.DataAnnotations.DisplayAttribute attribute) {
            if (attribute is null) {
                return false;
            }
            return SetDisplayNameFromDefaultLocalizer(modelMetadata, attribute.Name);
        }

        /// <summary>
        /// Sets <see cref="Microsoft.AspNetCore.Mvc.ModelBinding.Metadata.DisplayMetadata.DisplayName" /> from
        /// <see cref="DisplayNameAttribute"/>.
        /// </summary>
        /// <param name="propertyName">Property name to be set as <see cref="DisplayMetadata.DisplayName"/> if the attribute is <c>null</c>.</param>
        /// <param name="modelMetadata"><see cref="DisplayMetadata"/> for the property.</param>
        /// <param name="attribute">
        /// Instance of <see cref="DisplayNameAttribute"/> or a subclass, or <c>null</c> if not
        /// found during provider construction.
        /// </param>
        /// <returns>
        /// A value that indicates whether the display metadata has been set.
        /// </returns>
        protected virtual bool UseDisplayNameAttribute(
            string propertyName,
            DisplayMetadata modelMetadata,
            DisplayNameAttribute attribute) {
            if (attribute is null) {
                return false;
            }
            return SetDisplayNameFromDefaultLocalizer(modelMetadata, attribute.DisplayName);
        }

        /// <summary>
        /// Sets the specified property name.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="modelMetadata">The model metadata.</param>
        /// <returns>
        /// A value that indicates whether the display metadata has been set.
        /// </returns>
        protected virtual bool SetByPropertyName(string propertyName, DisplayMetadata modelMetadata) {
            // Always succeeds, which makes this the final fallback in the chain.
            modelMetadata.DisplayName = () => propertyName;
            return true;
        }

        /// <summary>
        /// Sets <see cref="Microsoft.AspNetCore.Mvc.ModelBinding.Metadata.DisplayMetadata.DisplayName" /> using <see cref="defaultStringLocalizer"/>.
        /// </summary>
        /// <param name="modelMetadata"><see cref="DisplayMetadata"/> for the property.</param>
        /// <param name="key">Key for lookup in <see cref="defaultStringLocalizer"/>.</param>
        /// <remarks>
        /// Uses the <see cref="defaultStringLocalizer"/> which is bound to <see cref="CmsMessages"/>.
        /// </remarks>
        /// <returns>
        /// A value that indicates whether the display metadata has been set.
        /// </returns>
        protected virtual bool SetDisplayNameFromDefaultLocalizer(DisplayMetadata modelMetadata, string key) {
            return SetDisplayNameFromLocalizer(modelMetadata, defaultStringLocalizer, key);
        }

        /// <summary>
        /// Sets <see cref="Microsoft.AspNetCore.Mvc.ModelBinding.Metadata.DisplayMetadata.DisplayName" /> using an <see cref="IStringLocalizer" /> built from
        /// <paramref name="localizerType" />.
        /// </summary>
        /// <param name="modelMetadata"><see cref="DisplayMetadata"/> for the property.</param>
        /// <param name="localizerType">Type to determine resource location when creating <see cref="IStringLocalizer"/>.</param>
        /// <param name="key">Key for lookup in <see cref="IStringLocalizer"/>.</param>
        /// <returns>
        /// A value that indicates whether the display metadata has been set.
        /// </returns>
        protected virtual bool SetDisplayNameFromLocalizer(DisplayMetadata modelMetadata, Type localizerType, string key)
        {
            // One localizer is created per resource type, on first use, and reused afterwards.
            var localizer = this.cacheLocalizersByType.GetOrAdd(localizerType, type => this.stringLocalizerFactory.Create(type));
            return this.SetDisplayNameFromLocalizer(modelMetadata, localizer, key);
        }

        /// <summary>
        /// Sets <see cref="Microsoft.AspNetCore.Mvc.ModelBinding.Metadata.DisplayMetadata.DisplayName" /> using <paramref name="localizer"/>.
        /// </summary>
        /// <param name="modelMetadata"><see cref="DisplayMetadata"/> for the property.</param>
        /// <param name="localizer"><see cref="IStringLocalizer"/> for lookup.</param>
        /// <param name="key">Key for lookup in <paramref name="localizer"/>.</param>
        /// <returns>
        /// A value that indicates whether the display metadata has been set.
        /// </returns>
        protected virtual bool SetDisplayNameFromLocalizer(
            DisplayMetadata modelMetadata,
            IStringLocalizer localizer,
            string key) {
            var localizedString = localizer[key];
            // A missing key leaves DisplayName untouched and returns false.
            if (!localizedString.ResourceNotFound) {
                // The text is looked up on each call, under the culture of the request that asks;
                // MVC keeps the metadata for the life of the application.
                modelMetadata.DisplayName = () => localizer[key].Value;
                return true;
            }

            return false;
        }
    }
}
