/*
 * Response envelopes for client calls: a success flag, a general Error text, optional redirect,
 * message, HTML snippets and form data, plus per-element errors. The SetError overloads record
 * failures into these fields. The generic subclass adds typed Data and an Authorization list, and
 * further variants carry a stack trace or session-restore values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using QuaraNo.Cms.Html;

namespace QuaraNo.Cms.Controllers;

public abstract class VerboseResultBase
{
    /// <summary>
    /// Defaults to false, and every SetError overload that touches it sets it to false.
    /// </summary>
    public bool Succes { get; set; }
    public string Error { get; set; }

    /// <summary>
    /// An (client) url to redirect this error. can be a url path or a javascript argument {field: value}
    /// </summary>
    public string Redirect { get; set; }
    public string Message { get; set; }
    public string InlineHtml { get; set; }
    public string ExpireHtml { get; set; }
    public virtual DynamicFormContainer Form { get; set; }
    public virtual string FormID { get; set; }
    public virtual object FormData { get; set; }

    /// <summary>
    /// Replace the set a client error to a elements
    /// </summary>
    public void SetError(string elementName, string error)
    {
        // Keeps at most one entry per element name: calling it with "Email","a" and then
        // "Email","b" leaves one entry holding "b" and sets Error to "b".
        if (Errors == null)
            Errors = new List<ElementError>();

        ElementError existing = Errors.FirstOrDefault(e => e.Element == elementName);
        if (existing == null)
        {
            Errors.Add(new ElementError
            {
                Element = elementName,
                Error = error
            });
        } else
        {
            // replace the current error
            existing.Error = error;
        }

        // fire the general error
        Succes = false;
        Error = error;
    }

    /// <summary>
    /// Joins every model-state message with newlines into Error and adds element entries only for
    /// non-empty keys. So a model-level "X" and a "Name" error "Y" give Error "X\nY" with only Name
    /// in Errors. It leaves Succes unchanged, and leaves Error unchanged when there are no
    /// messages.
    /// </summary>
    public void SetError(ModelStateDictionary modelstate)
    {
        var sb = new StringBuilder();
        foreach (var key in modelstate.Keys)
        {
            foreach (var mError in modelstate[key].Errors)
            {
                // The list is created only once a message exists, so a valid model state leaves
                // Errors null.
                if (Errors == null)
                    Errors = new List<ElementError>();

                if (sb.Length > 0)
                    sb.Append("\n");
                sb.Append(mError.ErrorMessage);
                if (!string.IsNullOrEmpty(key))
                {
                    Errors.Add(new ElementError
                    {
                        Element = key,
                        Error = mError.ErrorMessage
                    });
                }
            }
        }
        if (sb.Length > 0)
            Error = sb.ToString();
    }

    public void SetError(string error)
    {
        Error = error;
        Succes = false;
    }

    public void SetError (Exception ex)
    {
        Error = ex.Message;
        Succes = false;
    }

    /// <summary>
    /// Stays null until an element error is recorded, so readers must allow for null.
    /// </summary>
    public List<ElementError> Errors { get; set; }

    public class ElementError
    {
        public string Element { get; set; }
        public string Error { get; set; }
    }
}

public class VerboseResponseResult<T> : VerboseResultBase
{
    public virtual T Data { get; set; }
    public virtual List<string> Authorization { get; set; }
}

public class VerboseResponseResult : VerboseResponseResult<object>
{
}
public class ExceptionResponseResult : VerboseResponseResult
{
    public string Stacktrace { get; set; }
}

public class SessionExpireRestoreResult : VerboseResponseResult
{
    public string RestoreUrl { get; set; }
    public string sre { get; set; }
}
