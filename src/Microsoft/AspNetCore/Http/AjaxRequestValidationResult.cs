/*
 * Ajax request check outcomes; Ok is zero and each nonzero value names the failed check.
 */
namespace Microsoft.AspNetCore.Http;

public enum AjaxRequestValidationResult
{
    Ok=0,
    RequestNotAvailable=1,
    XRequestedWithHeaderMissing=2,
    XRequestedWithXMLHttpRequestInvalid=3,
    RefererHostMismatch=4,
    RequestNotPostMethod=5,
}
