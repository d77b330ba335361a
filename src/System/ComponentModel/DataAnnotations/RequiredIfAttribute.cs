/*
 * Makes a member required only while another property of the same object holds a given value, and
 * otherwise lets it pass.
 */
using System.Reflection;
using QuaraNo.Cms.Resources;

namespace System.ComponentModel.DataAnnotations;

[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter, AllowMultiple = false)]
public class RequiredIfAttribute : CmsRequiredAttribute
{
    public string PropertyName { get; set; }

    public object? RequiredValue { get; set; }
    public string? Displayname { get; set; }

    public RequiredIfAttribute(string propertyName, object? requiredValue) : base()
    {
        ErrorMessageResourceType = typeof(CmsMessages);
        ErrorMessageResourceName = CmsMessages.ValidationRequired;
        PropertyName = propertyName;
        RequiredValue = requiredValue;
    }

    protected override ValidationResult IsValid(object value, ValidationContext context)
    {

        // Runs first because base.IsValid formats its error message through the localizer.
        SetLocalizer(context);

        object instance = context.ObjectInstance;
        // GetProperty by name looks at public properties only, and an unknown name throws instead
        // of failing validation.
        System.Reflection.PropertyInfo? propertyInfo = instance.GetType().GetTypeInfo().GetProperty(PropertyName);
        if (propertyInfo == null)
        {
            throw new System.Exception("Property " + PropertyName + " not found");
        }
        object propertyValue = propertyInfo.GetValue(instance, null);
        if ((RequiredValue == null && propertyValue != null))
        {
            return ValidationResult.Success;
        }
        if ((RequiredValue != null && propertyValue == null))
        {
            return ValidationResult.Success;
        }
        // Equals is the runtime type's own, so a boxed int 1 does not match a long 1. When both
        // sides are null or the values are equal, the base required check runs, e.g. RequiredValue
        // true with the property true.
        if (propertyValue != null && !propertyValue.Equals(RequiredValue))
        {
            return ValidationResult.Success;
        }
        return base.IsValid(value, context);
    }
}
