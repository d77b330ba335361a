/*
 * Declares request validation returning a three-state result, from ambient state, an MVC action
 * context or a key, plus parsing of a validation string.
 */
using Microsoft.AspNetCore.Mvc.Filters;
using QuaraNo.Cms.Common;
using QuaraNo.Common.Extensions;
using QuaraNo.Cms.Session;

namespace QuaraNo.Cms.Session;
public interface ISessionRequestValidationContextService
{
    bool? Validate();
    bool? Validate(ActionExecutingContext actionContext);
    bool? Validate(string key);

    SessionRequestValidationModel GetSessionKey(string sessionRequestValidation);
}
