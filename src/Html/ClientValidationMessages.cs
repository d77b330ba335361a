/*
 * Holds the texts of client-side validation messages as string properties and turns them into JSON
 * for use in the browser. Each property carries a ClientMessageAttribute that ties it to one
 * eClientValidationMessages value. RegisterMessage uses reflection to find the property whose
 * attribute matches a given value and stores the text there. ToJson then serializes the whole
 * object with Json.NET, so the property names become the JSON keys.
 */
using System.Reflection;
using Newtonsoft.Json;

namespace QuaraNo.Cms.Html
{
    [AttributeUsage(AttributeTargets.Property)]
    public class ClientMessageAttribute : Attribute
    {
        /// <summary>
        /// Binds the decorated property to one validation message kind, which RegisterMessage
        /// matches against.
        /// </summary>
        public ClientMessageAttribute(eClientValidationMessages ClientMessage)
        {
            this.ClientMessage = ClientMessage;
        }

        public eClientValidationMessages ClientMessage { get; set; }
    }

    /// <summary>
    /// The JSON keys are the property names exactly as written, with their mixed casing (required,
    /// postcodeNl, UnknownError, Decimal), so client script must use those spellings.
    /// </summary>
    public class ClientValidationMessages : ClientValidationMessagesBase
    {
        /// <summary>
        /// The @ prefix keeps the identifier, and so the JSON key, as plain "required".
        /// </summary>
        [ClientMessage(eClientValidationMessages.Required)]
        public string @required { get; set; }

        [ClientMessage(eClientValidationMessages.Email)]
        public string email { get; set; }

        [ClientMessage(eClientValidationMessages.Phone)]
        public string phone { get; set; }

        [ClientMessage(eClientValidationMessages.PasswordRequirementsNotMet)]
        public string password { get; set; }

        [ClientMessage(eClientValidationMessages.Url)]
        public string url { get; set; }

        [ClientMessage(eClientValidationMessages.Date)]
        public string date { get; set; }

        [ClientMessage(eClientValidationMessages.Time)]
        public string time { get; set; }

        [ClientMessage(eClientValidationMessages.Currency)]
        public string currency { get; set; }

        [ClientMessage(eClientValidationMessages.PostcodeNL)]
        public string postcodeNl { get; set; }

        [ClientMessage(eClientValidationMessages.RegexMatch)]
        public string regexMatch { get; set; }

        [ClientMessage(eClientValidationMessages.UnknownError)]
        public string UnknownError { get; set; }

        [ClientMessage(eClientValidationMessages.Integer)]
        public string integer { get; set; }


        [ClientMessage(eClientValidationMessages.Decimal)]
        public string Decimal { get; set; }

        [ClientMessage(eClientValidationMessages.DecimalBeforeNegative)]
        public string DecimalBeforeNegative { get; set; }

        [ClientMessage(eClientValidationMessages.DecimalDecimalPlacement)]
        public string DecimalDecimalPlacement { get; set; }

        [ClientMessage(eClientValidationMessages.DecimalGrouping)]
        public string DecimalGrouping { get; set; }

        [ClientMessage(eClientValidationMessages.DecimalUnexpected)]
        public string DecimalUnexpected { get; set; }
    }


    public class ClientValidationMessagesBase
    {
        public void RegisterMessage(eClientValidationMessages clientMsg, string msg)
        {
            // GetType() searches the runtime type's public properties, so derived classes can add
            // their own. The first property in reflection order whose attribute value equals
            // clientMsg is chosen.
            PropertyInfo prop = GetType().GetProperties().FirstOrDefault(p => p.GetCustomAttribute<ClientMessageAttribute>().ClientMessage == clientMsg);
            // When no property carries the requested kind, prop is null and the text is not
            // stored.
            if (prop != null)
            {
                prop.SetValue(this, msg);
            }
        }

        public string ToJson()
        {
            // With default Json.NET settings, properties that were never registered are still
            // written, with null values.
            return JsonConvert.SerializeObject(this);
        }
    }
}
