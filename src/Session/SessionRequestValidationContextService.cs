/*
 * Decides whether the current request carries a valid session request token, found either in the
 * request-token header or in a key passed in. The token is decrypted into a
 * SessionRequestValidationModel and checked against the request's account and session. The first
 * result is cached in State, so later calls on the same instance return it without checking again.
 */
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.Extensions.Logging;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Extensions.RequestContext;

namespace QuaraNo.Cms.Session;

public class SessionRequestValidationContextService: ISessionRequestValidationContextService
{
    public readonly CmsRequestContext RequestContext;

    public readonly EncrypedKeyhelper EncrypedKeyhelper;

    public readonly ILogger Logger;

    public SessionRequestValidationContextService(CmsRequestContext requestContext
                                                  , ILogger<SessionRequestValidationContextService> logger
                                                  , EncrypedKeyhelper encrypedKeyhelper
                                                 )
    {
        this.RequestContext = requestContext;
        this.EncrypedKeyhelper = encrypedKeyhelper;
        Logger = logger;
    }

    /// <summary>
    /// Null until the first Validate call; after that it holds the cached outcome.
    /// </summary>
    public virtual bool? State { get;protected set; }

    public const string HeaderName = "request-token";

    public virtual bool? Validate()
    {
        if (State != null)
        {
            return State;
        }
        
        // Only the header is checked here; a null from ValidateHeader, as for a context that is
        // not online, counts as failure.
        if (ValidateHeader(this.RequestContext) == true)
        {
            Logger?.LogDebug("Validated session request by header");
            State = true;
            return State;
        }
        
        Logger?.LogWarning("SessionRequest validated state set to false");
        return State = false;
    }

    public virtual bool? Validate(ActionExecutingContext actionContext)
    {
        return Validate();
    }

    public virtual bool? Validate(string key)
    {
        if (State != null)
        {
            return State;
        }
        
        if (ValidateHeader(this.RequestContext) == true)
        {
            State = true;
            return State;
        }

        // When the header does not validate, the supplied key is decrypted and checked instead.
        SessionRequestValidationModel? sessionKey = GetSessionKey(key);

        if (sessionKey != null
            && sessionKey.IsValid(this.RequestContext) == true)
        {
            State = true;
        }
        else
        {
            State = false;
        }

        return State;
    }

    protected virtual bool? ValidateHeader(CmsRequestContext requestContext)
    {
        // Inspects the service's RequestContext. Returns null when there is no online request, and
        // false when the header is missing, empty, or fails to decrypt or match. Returns true only
        // for a matching token.
        if (this.RequestContext is CmsOnlineRequestContext onlineRequestContext
            && onlineRequestContext.Request != null)
        {
            if (onlineRequestContext.Request.Headers.ContainsKey(HeaderName))
            {
                string? validationValue = onlineRequestContext.Request.Headers[HeaderName].Combine("");

                if (validationValue != null)
                {
                    if (!string.IsNullOrEmpty(validationValue))
                    {
                        SessionRequestValidationModel? sessionKey = GetSessionKey(validationValue);

                        if (sessionKey != null
                            && sessionKey.IsValid(this.RequestContext))
                        {
                            return true;
                        }
                    }

                    return false;
                }
            }
            
            return false;
        }
        
        return null;
    }
    
    public virtual SessionRequestValidationModel? GetSessionKey(string? sessionRequestValidation)
    {
        if (string.IsNullOrEmpty(sessionRequestValidation))
        {
            return null;
        }

        // Input that cannot be decrypted throws; that is turned into null, so callers treat it as
        // an invalid token.
        try
        {
            return EncrypedKeyhelper.DecryptObject<SessionRequestValidationModel>(sessionRequestValidation);
        }
        catch
        {
            //Fail silent
            return null;
        }
    }
}
