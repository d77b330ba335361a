using Microsoft.Extensions.Localization;
using QuaraNo.Cms.Models;
using QuaraNo.Cms.Resources;

namespace System.ComponentModel.DataAnnotations;

/// <summary>
/// The message is looked up through an IStringLocalizerFactory from the validation context, not
/// through static resource properties.
/// </summary>
public class CmsRequiredAttribute : RequiredAttribute
{
    public CmsRequiredAttribute() : base()
    {
        ErrorMessageResourceType = typeof(CmsMessages);
        ErrorMessageResourceName = CmsMessages.ValidationRequired;
    }

    protected virtual IStringLocalizerFactory localizerFactory { get; set; }

    protected virtual IStringLocalizer localizer { get; set; }

    public override string FormatErrorMessage(string name)
    {
        // Client validation asks before any IsValid set the localizer; the key then stands in, as the localizer
        // gives it for a missing translation (CmsMessages has no static properties for the base lookup).
        return FormatLocalizedMessage(ErrorMessageResourceName, name) ?? ErrorMessageResourceName;
    }

    public virtual string? FormatLocalizedMessage(string resourceName, string propertyName)
    {
        var locString = localizer?[resourceName];
        if (locString == null)
        {
            return null;
        }

        // The translation needs {0} for the name; "{0} is required" with "Email" gives "Email is
        // required".
        return string.Format(locString, propertyName);
    }

    /// <summary>
    /// The localizer is cached on the attribute instance at the first validation, and later
    /// contexts reuse it.
    /// </summary>
    protected void SetLocalizer(ValidationContext context)
    {
        if (localizer == null)
        {
            localizerFactory = context.GetService<IStringLocalizerFactory>();
            localizer = localizerFactory.Create(ErrorMessageResourceType);
        }
    }

    protected override ValidationResult? IsValid(object? value, ValidationContext context)
    {

        SetLocalizer(context);

        return base.IsValid(value, context);
    }

}
