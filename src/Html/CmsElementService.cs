/*
 * Renders form and display elements and labels for a model property picked by a lambda expression.
 * CreateElement first chooses a tag and default input type from the requested HtmlElement. It then
 * refines the value type, validation and max length from the property's CLR type, entity field and
 * metadata data type name, and lets caller attributes override these. Finally it writes data-*,
 * class, id, name and title attributes and passes the dictionary to SimpleXmlTagGenerator. The
 * validation kinds in play register matching client messages on the helper, and the optional
 * tooltip helper supplies titles for both elements and labels.
 */
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using QuaraNo.Common;
using QuaraNo.Common.Extensions;
using QuaraNo.Common.Localization;


namespace QuaraNo.Cms.Html
{
    /// <summary>
    /// Default element service. Methods that need metadata resolve ModelExpressionProvider from the
    /// helper's services for each call, so the instance keeps no per-request state beyond the
    /// tooltip helper.
    /// </summary>
    public class CmsElementService : ICmsElementService
    {
        public const string DataPropertyRegexMatch = "regexMatch";

        /// <summary>
        /// Key looked up in the property metadata's AdditionalValues; when its value is an
        /// iEntityField, a string field's MaxLength becomes a maxlength attribute.
        /// </summary>
        public const string MetadataAdditionalValuesEntityField = "EntityField";

        /// <summary>
        /// <see cref="ICmsElementTooltipHelper" />
        /// </summary>
        public readonly ICmsElementTooltipHelper TooltipService;


        /// <summary>
        /// tooltipHelper may be null; every use below checks for null, and elements and labels then
        /// get no generated title.
        /// </summary>
        public CmsElementService(ICmsElementTooltipHelper tooltipHelper)
        {
            this.TooltipService = tooltipHelper;
        }

        /// <summary>
        /// Set the ID to the same name as model.
        /// This information is written to the data-prop attr as well, this will be used as the linked property name
        /// </summary>
        /// <typeparam name="TModel"></typeparam>
        /// <typeparam name="TProperty"></typeparam>
        /// <param name="htmlHelper"></param>
        /// <param name="expression"></param>
        /// <returns></returns>
        public virtual string PropertyID<TModel, TProperty>(IHtmlHelper<TModel> htmlHelper, Expression<Func<TModel, TProperty>> expression)
        {
            // Resolves the provider from the request services and delegates, so both overloads
            // yield the same id.
            var modelExpression = htmlHelper.GetService<ModelExpressionProvider>();
            return PropertyID(modelExpression, expression);
        }

        /// <summary>
        /// Set the ID to the same name as model.
        /// This information is written to the data-prop attr as well, this will be used as the linked property name
        /// </summary>
        /// <typeparam name="TModel"></typeparam>
        /// <typeparam name="TProperty"></typeparam>
        /// <param name="modelExpression"></param>
        /// <param name="expression"></param>
        /// <returns></returns>
        public virtual string PropertyID<TModel, TProperty>(ModelExpressionProvider modelExpression, Expression<Func<TModel, TProperty>> expression)
        {
            var value = modelExpression.GetExpressionText(expression);
            // Dotted expression text becomes an id-safe value, e.g. m => m.Address.Street gives
            // "Address.Street" and then "Address_Street", the same id CreateElement writes by
            // default and LabelHelper uses for its for attribute.
            return value.Replace(".", "_");
        }

        /// <summary>
        /// Builds one element in fixed phases: element kind, CLR type, entity field, metadata data
        /// type, caller attributes, and then derived attributes. Because later phases mostly use
        /// AddOrReplace, later sources win for the same attribute name.
        /// </summary>
        public virtual HtmlString CreateElement<TModel, TProperty>(IHtmlHelper<TModel> htmlHelper, HtmlElement element, Expression<Func<TModel, TProperty>> expression, IDictionary<string, object> htmlAttributes = null, string htmlContent = null)
        {
            // closedTag only decides whether a type attribute is written near the end; a
            // caller-supplied Type attribute forces it to true.
            var closedTag = false;
            // innerTag decides where a caller Value goes: into a value attribute when true, or
            // into the element content when false and no htmlContent is given.
            var innerTag = false;
            var setID = true;
            // Only span and pre turn this off, so they get no name attribute taken from the
            // expression.
            var setName = true;

            //Keep these as no
            bool? required = null;
            string type = null;
            string tag = null;
            // Stays null unless a max-length lookup returns a value; null writes no maxlength from
            // this source.
            int? maxLength = null;
            var attr = new Dictionary<string, string>();
            HtmlElementDataValuetype? valueType = null;
            HtmlElementValidation? validation = null;

            DataTypeNames? refTypeName = null;

            var modelExpression = htmlHelper.GetService<ModelExpressionProvider>();
            // CreateModelExpression needs ViewData, which is reached by casting to the concrete
            // HtmlHelper<TModel>; any other IHtmlHelper<TModel> implementation makes this cast
            // throw.
            var modelValue = modelExpression.CreateModelExpression(((HtmlHelper<TModel>)htmlHelper).ViewData, expression);

            // Chooses the tag and flags; any element value not listed falls through to the text
            // box branch.
            switch (element)
            {
                case HtmlElement.Div:
                    tag = "div";
                    innerTag = true;
                    break;

                case HtmlElement.Image:
                    tag = "img";
                    innerTag = true;
                    break;

                case HtmlElement.Hidden:
                    type = "hidden";
                    tag = "input";
                    innerTag = true;
                    closedTag = true;
                    break;

                case HtmlElement.Password:
                    type = "password";
                    tag = "input";
                    innerTag = true;
                    closedTag = true;
                    // A caller attribute named autocomplete reaches the default branch of the
                    // attribute loop and replaces this "off".
                    attr.Add("autocomplete", "off");
                    break;

                case HtmlElement.Textarea:
                    type = null;
                    tag = "textarea";
                    innerTag = true;
                    closedTag = false;
                    maxLength = expression.MaxLengthFromAttributes();
                    break;

                case HtmlElement.DropDownList:
                    type = null;
                    tag = "select";
                    innerTag = true;
                    closedTag = false;
                    // Only types implementing non-generic ICollection count as multi-select, e.g.
                    // int[] or List<int> add multiple="true", but HashSet<int> does not.
                    var isEnumarable = typeof(ICollection).IsAssignableFrom(modelValue.Metadata.ModelType);
                    if (isEnumarable)
                    {
                        attr.Add("multiple", "true");
                    }
                    break;

                case HtmlElement.Checkbox:
                    type = "checkbox";
                    tag = "input";
                    innerTag = true;
                    closedTag = true;
                    break;
                // Span and pre keep innerTag false, so a caller Value becomes their text content
                // instead of an attribute.
                case HtmlElement.Span:
                    tag = "span";
                    setName = false;
                    break;

                case HtmlElement.Pre:
                    tag = "pre";
                    setName = false;
                    break;

                case HtmlElement.OrderedList:
                    tag = "ol";
                    break;

                case HtmlElement.UnsortedList:
                    tag = "ul";
                    break;

                // A paragraph sets closedTag but has no type, so no type attribute is written for
                // it.
                case HtmlElement.Paragraph:
                    tag = "p";
                    closedTag = true;
                    break;

                case HtmlElement.IFrame:
                    tag = "iframe";
                    break;

                case HtmlElement.Color:
                    type = "color";
                    tag = "input";
                    innerTag = true;
                    closedTag = true;
                    break;

                case HtmlElement.Textbox:
                default:
                    type = "text";
                    tag = "input";
                    innerTag = true;
                    closedTag = true;

                    var targetType = modelValue.Metadata.ModelType.NormalizeFieldType();

                    // Checked before GetTypeCode because an enum reports its underlying integral
                    // type code and would otherwise be treated as a required integer.
                    if (targetType.IsEnum)
                    {
                        maxLength = expression.MaxLengthFromAttributes();
                        break;
                    }

                    switch (Type.GetTypeCode(targetType))
                    {
                        case TypeCode.Boolean:
                            valueType = HtmlElementDataValuetype.boolean;
                            validation = HtmlElementValidation.boolean;
                            break;
                        case TypeCode.DateTime:
                            valueType = HtmlElementDataValuetype.date;
                            validation = HtmlElementValidation.date;

                            break;

                        // Integer properties are marked required when IsNullable reports the
                        // expression body type as not nullable, e.g. int is required and int? is
                        // not.
                        case TypeCode.Int16:
                        case TypeCode.UInt16:
                        case TypeCode.Int32:
                        case TypeCode.UInt32:
                        case TypeCode.Int64:
                        case TypeCode.UInt64:
                            valueType = HtmlElementDataValuetype.integer;
                            validation = HtmlElementValidation.integer;
                            if (!(expression.Body.Type.IsNullable()))
                            {
                                required = true;
                            }
                            break;

                        case TypeCode.Single:
                        case TypeCode.Double:
                        case TypeCode.Decimal:
                            valueType = HtmlElementDataValuetype.Decimal;
                            validation = HtmlElementValidation.Decimal;
                            break;

                        // Strings and any other unclassified types only pick up a max length from
                        // attributes on the property.
                        default:
                            maxLength = expression.MaxLengthFromAttributes();
                            break;
                    }
                    break;
            }

            // Dotted expression text, used as the default name and data-prop and, with dots
            // replaced, as the default id.
            var name = modelExpression.GetExpressionText(expression);

            // These stay null unless the caller supplies Id, Name, Data_Prop or Value, and null
            // means falling back to the expression name.
            var id = null as string;
            var propName = null as string;
            var nameAttribute = null as string;
            var value = null as string;

            // Created on first use; as a set it drops duplicate class names coming from metadata,
            // caller classes and the required flag.
            HashSet<string> classes = null;

            var field = modelValue.Metadata.AdditionalValues.ContainsKey(MetadataAdditionalValuesEntityField) ?
                modelValue.Metadata.AdditionalValues[MetadataAdditionalValuesEntityField] as QuaraNo.Orm.Entities.iEntityField : null;

            // Applies only to string entity fields with a positive MaxLength; a max length from
            // attributes, written later, replaces this value.
            if (field != null && field.FieldType == typeof(string) && field.MaxLength > 0)
            {
                attr.Add("maxlength", field.MaxLength.ToString());
            }

            // The metadata data type name overrides the CLR-based choice for every element kind,
            // hidden included. For example, a string marked EmailAddress gets the class email and
            // the value type and validation email. CmsUrl changes only the value type, and
            // Currency keeps decimal validation.
            switch (modelValue.Metadata.DataTypeName.To<DataTypeNames>())
            {
                case DataTypeNames.PostcodeNL:
                    valueType = HtmlElementDataValuetype.postcodeNL;
                    validation = HtmlElementValidation.postcodeNL;
                    break;
                case DataTypeNames.EmailAddress:
                    classes ??= new();
                    classes.Add("email");

                    valueType = HtmlElementDataValuetype.email;
                    validation = HtmlElementValidation.email;
                    break;
                case DataTypeNames.PhoneNumber:
                    classes ??= new();
                    classes.Add("phone");

                    valueType = HtmlElementDataValuetype.phone;
                    validation = HtmlElementValidation.phone;
                    break;

                case DataTypeNames.RegexMatch:
                    valueType = HtmlElementDataValuetype.regexMatch;
                    validation = HtmlElementValidation.regexMatch;
                    break;
                case DataTypeNames.CmsUrl:
                    valueType = HtmlElementDataValuetype.cmsurl;
                    break;
                case DataTypeNames.Url:
                    valueType = HtmlElementDataValuetype.url;
                    validation = HtmlElementValidation.url;
                    classes ??= new();
                    classes.Add("url");
                    break;
                case DataTypeNames.Decimal:
                    valueType = HtmlElementDataValuetype.Decimal;
                    validation = HtmlElementValidation.Decimal;
                    break;
                case DataTypeNames.Integer:
                    valueType = HtmlElementDataValuetype.integer;
                    validation = HtmlElementValidation.integer;
                    break;
                case DataTypeNames.DateTime:
                case DataTypeNames.Date:
                    valueType = HtmlElementDataValuetype.date;
                    validation = HtmlElementValidation.date;
                    break;
                case DataTypeNames.Time:
                    valueType = HtmlElementDataValuetype.time;
                    validation = HtmlElementValidation.time;
                    break;
                case DataTypeNames.Currency:
                    valueType = HtmlElementDataValuetype.currency;
                    validation = HtmlElementValidation.Decimal;
                    break;
            }

            // Registers messages for the validation derived so far; a validation set by caller
            // attributes in the loop below changes the written data-validation but is not
            // registered here.
            if (validation != null)
            {
                this.RegisterValidationMessage(htmlHelper, validation.Value);
            }

            // Each key is converted to HtmlElementAttributes, and unmatched keys go lowercased to
            // the default branch. Later keys replace earlier ones for the same attribute.
            if (htmlAttributes != null)
            {
                foreach (var item in htmlAttributes)
                {
                    var key = item.Key.To<HtmlElementAttributes>();
                    switch (key)
                    {
                        // Required=false suppresses aria-required, but the required class is still
                        // added when the metadata marks the property required.
                        case HtmlElementAttributes.Required: { required = item.Value.To<bool>(); }
                            break;
                        // Setting the type forces closedTag, so e.g. type="number" is written even
                        // on a textarea or select.
                        case HtmlElementAttributes.Type:
                            type = item.Value.AsString();
                            closedTag = true;
                            break;
                        case HtmlElementAttributes.Id:
                            id = item.Value.AsString();
                            break;
                        case HtmlElementAttributes.Name:
                            nameAttribute = item.Value.AsString();
                            break;
                        case HtmlElementAttributes.Value:
                            value = item.Value.AsString();
                            break;
                        // Splits on single spaces and merges the parts with the classes already
                        // collected from metadata.
                        case HtmlElementAttributes.Class:
                            classes ??= new();

                            foreach (var split in item.Value.AsString().Split(' '))
                            {
                                classes.Add(split);
                            }
                            break;
                        case HtmlElementAttributes.Style:
                            attr.AddOrReplace("style", item.Value.AsString());
                            break;
                        case HtmlElementAttributes.Data_Prop:
                            propName = item.Value.AsString();
                            break;
                        case HtmlElementAttributes.Data_ErrorLoc:
                            attr.AddOrReplace("data-errorloc", item.Value.AsString());
                            break;
                        case HtmlElementAttributes.Data_CalFormat:
                            attr.AddOrReplace("data-calformat", item.Value.AsString());
                            break;
                        case HtmlElementAttributes.Data_DisplayName:

                            attr.AddOrReplace("data-displayname", item.Value.AsString());

                            break;
                        // One value is converted to both the value type and a data type name, so a
                        // single string can drive both.
                        case HtmlElementAttributes.Data_ValueType:
                            valueType = item.Value.To<HtmlElementDataValuetype?>();
                            refTypeName = item.Value.To<DataTypeNames?>();
                            break;
                        case HtmlElementAttributes.Data_Validation:
                            validation = item.Value.To<HtmlElementValidation?>();
                            break;
                        // Sets the value type and the validation from the same string, e.g.
                        // "email" for both.
                        case HtmlElementAttributes.ValueType:
                            valueType = item.Value.To<HtmlElementDataValuetype?>();
                            validation = item.Value.To<HtmlElementValidation?>();
                            break;
                        // The regex pattern goes into data-regexmatch, and the regex message is
                        // registered directly because this path bypasses
                        // RegisterValidationMessage.
                        case HtmlElementAttributes.RegexMatch:
                            attr.AddOrReplace("data-regexmatch", item.Value.AsString());
                            htmlHelper.RegisterValidationMessage(eClientValidationMessages.RegexMatch);
                            break;
                        default:
                            // Unrecognized keys are lowercased, so "Placeholder" and "placeholder"
                            // end up as one attribute.
                            attr.AddOrReplace(item.Key.ToLower(), item.Value.AsString());
                            break;
                    }
                }
            }

            if (valueType != null)
            {
                attr.AddOrReplace("data-valuetype", valueType.AsString());
            }

            if (validation != null)
            {
                attr.AddOrReplace("data-validation", validation.AsString());
            }

            if (maxLength != null)
            {
                attr.AddOrReplace("maxlength", maxLength.AsString());
            }

            // The required class comes from either an explicit or integer-derived flag, or from
            // metadata IsRequired; either way the required message is registered.
            if (required == true || modelValue.Metadata.IsRequired)
            {
                classes ??= new();
                classes.Add("required");
                htmlHelper.RegisterValidationMessage(eClientValidationMessages.Required);
            }

            // A caller title wins; otherwise the tooltip helper supplies one.
            if (this.TooltipService != null && !attr.ContainsKey("title"))
            {
                attr.AddOrReplace("title", this.TooltipService.GetTitle(expression));
            }

            if (closedTag && !string.IsNullOrEmpty(type))
            {
                attr.AddOrReplace("type", type);
            }

            // The id is the caller id or the expression name, with dots replaced, e.g.
            // "Address.Street" gives "Address_Street", matching PropertyID.
            if (setID)
            {
                attr.AddOrReplace("id", (id ?? name).Replace(".", "_"));
            }
            else if (!string.IsNullOrEmpty(id))
            {
                attr.AddOrReplace("id", id.Replace(".", "_"));
            }

            // The name keeps its dots ("Address.Street") so the posted field maps back to the
            // nested model property.
            if (setName)
            {
                attr.AddOrReplace("name", nameAttribute ?? name);
            }
            else if (!string.IsNullOrEmpty(id))
            {
                attr.AddOrReplace("name", nameAttribute);
            }

            // data-prop defaults to the dotted expression name unless the caller supplied
            // Data_Prop.
            attr.AddOrReplace("data-prop", propName ?? name);

            if (classes != null && classes.Count > 0)
            {
                attr.AddOrReplace("class", classes.JoinSet(" "));
            }

            // Empty values write no value attribute.
            if (!(string.IsNullOrEmpty(value)) && innerTag)
            {
                attr.AddOrReplace("value", value);
            }

            // aria-required follows only the required flag, so a property required by metadata
            // alone gets the required class but no aria-required.
            if (required == true)
            {
                attr.AddOrReplace("aria-required", this.BooleanValue(required.Value));
            }

            // Inner-tag elements use only htmlContent; the others fall back to the caller Value
            // when htmlContent is null.
            return new HtmlString(SimpleXmlTagGenerator.Create(tag,attr,innerTag ? htmlContent : htmlContent ?? value));
        }

        /// <summary>
        /// Produces lowercase "true" and "false" for attribute values such as aria-required;
        /// overridable for other formats.
        /// </summary>
        protected virtual string BooleanValue(bool value)
        {
            return value == false ? "false" : "true";
        }

        /// <summary>
        /// Maps a validation kind to the client messages it needs; Decimal registers five, and
        /// kinds with no case, such as boolean, register nothing.
        /// </summary>
        public virtual void RegisterValidationMessage(IHtmlHelper htmlHelper, HtmlElementValidation validationType)
        {
            switch (validationType)
            {
                case HtmlElementValidation.postcodeNL: htmlHelper.RegisterValidationMessage(eClientValidationMessages.PostcodeNL); break;
                case HtmlElementValidation.email: htmlHelper.RegisterValidationMessage(eClientValidationMessages.Email); break;
                case HtmlElementValidation.phone: htmlHelper.RegisterValidationMessage(eClientValidationMessages.Phone); break;
                case HtmlElementValidation.regexMatch: htmlHelper.RegisterValidationMessage(eClientValidationMessages.RegexMatch); break;
                case HtmlElementValidation.url: htmlHelper.RegisterValidationMessage(eClientValidationMessages.Url); break;
                case HtmlElementValidation.Decimal:
                    {
                        htmlHelper.RegisterValidationMessage(eClientValidationMessages.Decimal);
                        htmlHelper.RegisterValidationMessage(eClientValidationMessages.DecimalGrouping);
                        htmlHelper.RegisterValidationMessage(eClientValidationMessages.DecimalUnexpected);
                        htmlHelper.RegisterValidationMessage(eClientValidationMessages.DecimalBeforeNegative);
                        htmlHelper.RegisterValidationMessage(eClientValidationMessages.DecimalDecimalPlacement);
                        break;
                    }
                case HtmlElementValidation.integer: htmlHelper.RegisterValidationMessage(eClientValidationMessages.Integer); break;
                case HtmlElementValidation.date: htmlHelper.RegisterValidationMessage(eClientValidationMessages.Date); break;
                case HtmlElementValidation.time: htmlHelper.RegisterValidationMessage(eClientValidationMessages.Time); break;
            }
        }

        /// <summary>
        /// Returns DisplayName, else PropertyName, else the last segment of the expression text,
        /// e.g. "Street" for m =&gt; m.Address.Street.
        /// </summary>
        public virtual string Localized<TModel, TValue>(IHtmlHelper<TModel> htmlHelper, Expression<Func<TModel, TValue>> expression)
        {
            var modelExpressionProvider = htmlHelper.GetService<ModelExpressionProvider>();
            var modelExpression = modelExpressionProvider.CreateModelExpression(((HtmlHelper<TModel>)htmlHelper).ViewData, expression);
            return modelExpression.Metadata.DisplayName
                                       ?? modelExpression.Metadata.PropertyName
                                       ?? modelExpressionProvider.GetExpressionText(expression)?.Split('.').Last();
        }

        public virtual HtmlString LabelHelper<TModel, TValue>(IHtmlHelper<TModel> htmlHelper, Expression<Func<TModel, TValue>> expression, string id, bool? generatedId, bool? required)
        {
            // Same as the full overload with no class.
            return this.LabelHelper(htmlHelper, expression, id, generatedId, required, null);
        }

        public virtual HtmlString LabelHelper<TModel, TValue>(IHtmlHelper<TModel> htmlHelper, Expression<Func<TModel, TValue>> expression, string id, bool? generatedId, bool? required, string Class)
        {
            var modelExpressionProvider = htmlHelper.GetService<ModelExpressionProvider>();
            var modelExpression = modelExpressionProvider.CreateModelExpression(((HtmlHelper<TModel>)htmlHelper).ViewData, expression);

            var expressionText = modelExpressionProvider.GetExpressionText(expression);

            // Same fallback order as Localized; an empty result yields HtmlString.Empty, and no
            // label is rendered.
            var displayText = modelExpression.Metadata.DisplayName
                                       ?? modelExpression.Metadata.PropertyName
                                       ?? expressionText.Split('.').Last();

            if (string.IsNullOrEmpty(displayText))
            {
                return HtmlString.Empty;
            }

            // Same underscore form as CreateElement's default id, so for points at the matching
            // element.
            var htmlFieldName = expressionText.Replace(".", "_");
            var attributes = new Dictionary<string, string>();

            // An explicit id wins; otherwise an id such as "Address_Street_Label" is generated
            // only when generatedId is true.
            if (!string.IsNullOrWhiteSpace(id))
            {
                attributes.Add("id", id);
            }
            else if (generatedId == true)
            {
                attributes.Add("id", htmlFieldName + "_Label");
            }

            if (!string.IsNullOrEmpty(Class))
            {
                attributes.Add("class", Class);
            }

            if (this.TooltipService != null)
            {
                attributes.AddOrReplace("title", this.TooltipService.GetTitle(expression));
            }

            attributes.Add("for", htmlFieldName);

            // An explicit required value overrides the metadata, e.g. required=false on a property
            // that metadata marks required leaves out the required class.
            var isRequired = required != null ? required.Value : modelExpression.Metadata.IsRequired;

            if (isRequired == true)
            {
                // Appends to a caller class instead of replacing it, e.g. "wide" becomes "wide
                // required".
                attributes["class"] = attributes.TryGetValue("class", out var existingClass) ? existingClass + " required" : "required";
            }

            return new HtmlString(SimpleXmlTagGenerator.Create("label", attributes, displayText, false));
        }
    }
}
