/*
 * Defines data-annotation validation attributes and helpers for CMS models. Most attributes get a
 * CmsRequestContext from the ValidationContext's services and localize their error text through
 * CmsMessages. IBAN, phone and domain-path checks accept null or empty input, leaving presence to
 * other attributes. PasswordRequirements and RequiresItems reject missing values.
 * UrlPrefixAttribute only marks properties, which PrependUrls then rewrites into resolved content
 * paths.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Microsoft.Extensions.DependencyInjection;
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Text.RegularExpressions;
using QuaraNo.Cms.Account;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Entities;
using QuaraNo.Cms.Localization;
using QuaraNo.Cms.MonitorExecution;
using QuaraNo.Cms.Nodes;
using QuaraNo.Common;
using QuaraNo.Common.Extensions.Attribute;
using QuaraNo.Common.Extensions.Type;
using QuaraNo.Common.Validation;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Models
{
    public static class ValidationContextExtensions
    {
        public static string GetCmsMessage(this ValidationContext validationContext, string localizationKey)
        {
            var cmsRequestContext = validationContext.GetService<CmsRequestContext>();
            return cmsRequestContext.CmsMessages(localizationKey);
        }
        /// <summary>
        /// The localized text is used as a composite format string, so {0}, {1} and so on are
        /// filled from items. A placeholder index beyond the supplied items throws FormatException.
        /// </summary>
        public static string GetCmsMessage(this ValidationContext validationContext, string localizationKey, params object[] items)
        {
            var cmsRequestContext = validationContext.GetService<CmsRequestContext>();
            return string.Format(cmsRequestContext.CmsMessages(localizationKey), items);
        }
        /// <summary>
        /// Casts whatever the context's service lookup returns. For a reference type, a service
        /// that is not available comes back as null rather than throwing.
        /// </summary>
        public static T GetService<T>(this ValidationContext context)
        {
            return (T)context.GetService(typeof(T));
        }
    }

    /// <summary>
    /// Carries no logic of its own. It is a marker for a property or field.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class DateAttribute : Attribute
    {
    }

    public static class PrependUrlListExtensions
    {
        /// <summary>
        /// Changes the items in place and returns the same sequence. Each string property of T
        /// marked with UrlPrefixAttribute gets its Prepend prefix and is resolved with
        /// urlHelper.Content. For example, Prepend "~/media/" and value "a.jpg" become
        /// Content("~/media/a.jpg").
        /// </summary>
        public static IEnumerable<T> PrependUrls<T>(this IEnumerable<T> data, Microsoft.AspNetCore.Mvc.IUrlHelper urlHelper)
        {
            if (data.IsEmpty())
            {
                return data;
            }
            var attributes = new Dictionary<PropertyInfo, UrlPrefixAttribute>();
            // Reflects over the static type T once per call, not over each item's runtime type.
            // Properties declared only on subclasses are therefore not rewritten.
            foreach (var pi in typeof(T).GetProperties())
            {
                var attr = pi.GetCustomAttribute<UrlPrefixAttribute>();
                if (attr != null)
                {
                    attributes.Add(pi, attr);
                }
            }
            if (attributes.IsEmpty())
            {
                return data;
            }
            string pathPrepend;
            foreach (var item in data)
            {
                foreach (var keypair in attributes)
                {
                    // A value that is not a string reads as null here.
                    var path = keypair.Key.GetValue(item) as string;

                    if (!string.IsNullOrEmpty(pathPrepend = keypair.Value.Prepend))
                    {
                        path = pathPrepend + path;
                    }

                    // An empty result is stored as null instead of being passed to Content.
                    if (string.IsNullOrEmpty(path))
                    {
                        keypair.Key.SetValue(item, null);
                    } else
                    {
                        keypair.Key.SetValue(item, urlHelper.Content(path));
                    }
                }
            }
            return data;
        }
    }
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public sealed class IBANAttribute : ValidationAttribute
    {
        public override string FormatErrorMessage(string name)
        {
            return base.FormatErrorMessage(name);
        }
        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            if (IsValid(value))
            {
                return ValidationResult.Success;
            } else
            {
                var cmsRequestContext = validationContext.GetService<CmsRequestContext>();
                var localizedKey = cmsRequestContext.CmsMessages("error_invalid_iban");
                // The localized "error_invalid_iban" text is a format string that receives the
                // member name as {0}.
                return new ValidationResult(string.Format(localizedKey, validationContext.MemberName));
            }
        }
        public override bool IsValid(object value)
        {
            var s = value as string;
            // Null and non-string values pass, as do strings that are empty after Slim().
            // Otherwise the string reduced by LettersDigitsOnly must match the IBAN pattern.
            return (s == null) || string.IsNullOrEmpty(s.Slim()) || IBAN.IsMatch(s.LettersDigitsOnly());
        }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public sealed class PasswordRequirementsAttribute : ValidationAttribute
    {
        /// <summary>
        /// Runs its checks in a fixed order and returns at the first failure: empty, then too
        /// short, then the helper's requirement rules. Its messages are fixed English strings, not
        /// localized text.
        /// </summary>
        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            var cmsRequestContext = validationContext.GetService<CmsRequestContext>();
            var passwordhelper = validationContext.GetService<AccountPasswordHelper>();

            // The length check needs the request settings, so a missing context throws rather than
            // producing a result.
            if (cmsRequestContext == null)
            {
                throw new Exception($"Failed to fetch the {nameof(CmsRequestContext)} from {nameof(ValidationContext)}");
            }

            var password = value.To<string>();
            if (string.IsNullOrEmpty(password))
            {
                return new ValidationResult("Password is required");
            }

            // With a minimum of 8, "abc123" (6 characters) fails here, and the helper is never
            // consulted.
            if (password.Length < cmsRequestContext.Settings().PasswordMinimumNrCharacters)
            {
                return new ValidationResult("Password is to short");
            }

            if (passwordhelper.ValidatePasswordRequirements(password) != PasswordValidation.OK)
            {
                return new ValidationResult("Password doesn't meet requirements");
            }
            return ValidationResult.Success;
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class PhoneNumberAttribute : DataTypeAttribute
    {
        public PhoneNumberAttribute() : base(DataType.PhoneNumber)
        {
        }

        public override bool IsValid(object value)
        {
            // Non-string and empty values count as valid; only a non-empty string is matched
            // against the Phone pattern.
            if (value is not string stringValue)
            {
                return true;
            }
            if (string.IsNullOrEmpty(stringValue))
            {
                return true;
            }

            return Phone.IsMatch(stringValue);
        }
    }

    /// <summary>
    /// Applied to a class, so IsValid receives the whole model. AllowMultiple lets one class
    /// declare several property pairs.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class PropertiesMustMatchAttribute : ValidationAttribute
    {
        private const string _defaultErrorMessage = "'{0}' and '{1}' do not match.";

        public PropertiesMustMatchAttribute(string originalProperty, string confirmProperty)
            : base(_defaultErrorMessage)
        {
            this.OriginalProperty = originalProperty;
            this.ConfirmProperty = confirmProperty;
        }

        public string ConfirmProperty
        {
            get;
            private set;
        }

        public string OriginalProperty
        {
            get;
            private set;
        }

        public override string FormatErrorMessage(string name)
        {
            // Ignores name and fills {0} and {1} with the two property names.
            return string.Format(CultureInfo.CurrentUICulture, this.ErrorMessageString,
                this.OriginalProperty, this.ConfirmProperty);
        }

        public override bool IsValid(object value)
        {
            // Both names must resolve to properties of the validated object; the lookup ignores
            // case. If Find returns null, the GetValue call throws.
            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(value);
            object originalValue = properties.Find(this.OriginalProperty, true).GetValue(value);
            object confirmValue = properties.Find(this.ConfirmProperty, true).GetValue(value);

            // object.Equals treats two nulls as equal and otherwise uses the value's own Equals.
            return object.Equals(originalValue, confirmValue);
        }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class RequiresItemsAttribute : ValidationAttribute
    {
        public enum ValueValidated
        {
            OK,
            Empty,
            MinimumNotReached,
            TooManyItems,
            InvalidType,
        }
        private const string _defaultErrorMessage = "'{0}' must be at least {1} characters long.";

        public RequiresItemsAttribute()
        {
        }
        public RequiresItemsAttribute(int minimum)
        {
            MinimumItems = minimum;
            MaximumItems = null;
        }
        public RequiresItemsAttribute(int minimum, int maximum)
        {
            MinimumItems = minimum;
            MaximumItems = maximum;
        }

        /// <summary>
        /// When both bounds are null, the value is required but its item count is not limited.
        /// </summary>
        public int? MinimumItems { get; set; }
        public int? MaximumItems { get; set; }

        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            var objectType = validationContext.ObjectType;

            // Maps each outcome to a localized message. For MinimumNotReached, {1} is
            // MinimumItems, or 1 when no minimum is set. The return after the switch covers any
            // value not listed in it.
            switch (ValidateValue(value))
            {
                case ValueValidated.OK:
                    return ValidationResult.Success;
                case ValueValidated.Empty:
                    return new(validationContext.GetCmsMessage("requires-items-validation-required", validationContext.DisplayName));
                case ValueValidated.MinimumNotReached:
                    return new(validationContext.GetCmsMessage("RequiresItemsValidationMinimumNotReached", validationContext.DisplayName, MinimumItems ?? 1));
                case ValueValidated.TooManyItems:
                    return new(validationContext.GetCmsMessage("RequiresItemsValidationTooManyItems", validationContext.DisplayName, MaximumItems));
                case ValueValidated.InvalidType:
                    return new(validationContext.GetCmsMessage("RequiresItemsValidationInvalidType", validationContext.DisplayName));
            }
            return new(validationContext.GetCmsMessage("requires-items-validation-required", validationContext.DisplayName));
        }
        public override bool IsValid(object value)
        {
            var result = ValidateValue(value);
            if (result == ValueValidated.OK)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// A null value is Empty when no bound is set or when the minimum is non-zero. Examples:
        /// RequiresItems(2) with null gives Empty, while RequiresItems(0, 5) with null gives OK. A
        /// non-null value must be an IList, or the result is InvalidType (a string, for example).
        /// With bounds 2..5, a count of 1 gives MinimumNotReached and 6 gives TooManyItems. The
        /// minimum is tested first.
        /// </summary>
        public ValueValidated ValidateValue(object value)
        {
            if (value == null)
            {
                if ((MinimumItems == null && MaximumItems == null) || (MinimumItems != null && MinimumItems != 0))
                {
                    return ValueValidated.Empty;
                }

                return ValueValidated.OK;
            }

            Type valueType = value.GetType().NormalizeFieldType();
            var tc = Type.GetTypeCode(valueType);


            if (tc == TypeCode.Object && valueType.HasInterface(typeof(IList)))
            {
                int length = ((IList)value).Count;

                return (MinimumItems != null && (MinimumItems > length))
                    ? ValueValidated.MinimumNotReached
                    : ((MaximumItems != null && (MaximumItems < length))
                    ? ValueValidated.TooManyItems
                    : ValueValidated.OK);
            } else
            {
                return ValueValidated.InvalidType;
            }
        }

    }

    public class UniqueDomainPathAttribute : ValidationAttribute
    {
        /// <summary>
        /// Allows letters (case ignored), digits and a few punctuation characters only.
        /// </summary>
        public static Regex MatchUrl = new Regex(@"^[a-z0-9-_+]*$", RegexOptions.Compiled | RegexOptions.IgnoreCase);
        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            var requestContext = validationContext.GetService<CmsRequestContext>();
            // Null, non-string and empty values succeed before any lookup.
            if (value is not string stringValue || string.IsNullOrEmpty(stringValue))
            {
                return ValidationResult.Success;
            }


            if (!MatchUrl.IsMatch(stringValue))
            {
                return new(requestContext.CmsMessages("validation_path_contains_invalid_characters"));
            }

            // Finds the object's own node id through the property marked with NodeFieldAttribute
            // for the Id field. A null id means every node that uses the URL counts as a conflict.
            var id = (uint?)validationContext.ObjectInstance.GetType().GetTypeInfo()
                .GetProperties()
                .FirstOrDefault(p =>
                {
                    var attribute = p.GetCustomAttribute<NodeFieldAttribute>();
                    return attribute != null && attribute.FieldIndex == NodeFieldIndex.Id;
                })?.GetValue(validationContext.ObjectInstance);
            var domain = requestContext.Domain;
            var siteStructure = requestContext.SiteStructure();


            {
                // First checks the site structure. A node conflicts only if it is not the object
                // itself and is valid for the current domain.
                var usedNodes = siteStructure.FindByUrl(stringValue);
                if (usedNodes.Where((n) => { return (id == null || n.Id != id) && n.IsValidForDomain(domain); }).Count() > 0)
                {
                    return new(requestContext.CmsMessages("validation_url_in_use_domain"));
                }
            }
            {
                using (var entityHelper = EntityHelper.Create())
                {
                    // Then queries stored node entities with the same URL. Each one is wrapped
                    // with its site-structure node so the same domain test applies. A separate
                    // message tells this source apart from the first.
                    var usedEntities = entityHelper.FetchCollection<NodeEntity>((NodeFields.Id != id) & (NodeFields.Url == stringValue));
                    if (usedEntities.Select(e => new TempArticleNode(e, requestContext.SiteStructure().NodeById((uint)e.PkId)))
                        .Where((n) => { return (id == null || n.Id != id) && n.IsValidForDomain(domain); }).Count() > 0)
                    {
                        return new(requestContext.CmsMessages("validation_url_in_use_list_domain"));
                    }
                }
            }
            return ValidationResult.Success;
        }
    }

    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class UrlPrefixAttribute : Attribute
    {
        /// <summary>
        /// Read by PrependUrls; an empty or null value adds no prefix.
        /// </summary>
        public string Prepend { get; set; }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public sealed class ValidatePasswordLengthAttribute : ValidationAttribute
    {
        private const string _defaultErrorMessage = "'{0}' must be at least {1} characters long.";
        private CmsSettingsHelper _cmsSettingsHelper;
        public CmsSettingsHelper CmsSettingsHelper
        {
            get
            {
                // Loads the settings helper from the application instance on first use and caches
                // it in this attribute instance.
                return _cmsSettingsHelper ?? (_cmsSettingsHelper = CmsApplicationInfo.Instance.CmsSettings);
            }
        }
        public ValidatePasswordLengthAttribute()
            : base(_defaultErrorMessage)
        {
        }
        public override string FormatErrorMessage(string name)
        {
            // {0} is the field name and {1} is the configured minimum length.
            return string.Format(CultureInfo.CurrentUICulture, this.ErrorMessageString,
                name, CmsSettingsHelper.PasswordMinimumNrCharacters);
        }
        public override bool IsValid(object value)
        {
            var valueAsString = value as string;
            // Unlike the other attributes here, null and non-string values fail. With a minimum of
            // 8, "password" (8 characters) passes.
            return (valueAsString != null && valueAsString.Length >= CmsSettingsHelper.PasswordMinimumNrCharacters);
        }
    }

}
