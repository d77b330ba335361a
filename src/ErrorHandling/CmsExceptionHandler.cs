/*
 * Keeps a per-type table of logging delegates for exceptions. It is used both by the MVC exception
 * filter, through LogException, and by the ASP.NET Core exception handler pipeline, through
 * HandleException. The constructor creates the global CmsExceptionHandlerContainer and registers
 * one shared logging delegate for five built-in CMS exception types. Lookup is by exact runtime
 * type. Any type without a delegate falls back to DefaultExceptionLogging, which writes to the
 * ILogger and, for CMS exceptions with a log message, to the application log.
 */
using System;
using System.Collections.Concurrent;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Diagnostics;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Logging;
using QuaraNo.Cms.Session;

namespace QuaraNo.Cms.ErrorHandling;

public class CmsExceptionHandler : ICmsExceptionHandler
{

    public readonly ApplicationLogging ApplicationLogging;

    public readonly ILogger Logger;

    public CmsExceptionHandler(ApplicationLogging applicationLogging, ILogger<CmsExceptionHandler> logger)
    {
        this.ApplicationLogging = applicationLogging;
        this.Logger = logger;
        this.ExceptionHandlerContainer = new CmsExceptionHandlerContainer();

        this.RegisterDefaults();
    }

    public virtual void RegisterDefaults()
    {
        // The shared delegate logs the exception type name and the request URI; with a null
        // context the URI is logged as null.
        CmsExceptionTypeDelegate exceptionLoggingDelegate = (context, ex) =>
        {
            Logger.LogError(ex, "{Name}:{Uri}", ex.GetType().Name, context?.Request?.Uri());
        };

        // RegisterException returns the handler itself, so registrations chain; registering a type
        // again replaces its delegate.
        this.RegisterException<PageNotFoundException>(exceptionLoggingDelegate)
            .RegisterException<NotAuthorizedException>(exceptionLoggingDelegate)
            .RegisterException<SessionExpiredException>(exceptionLoggingDelegate)
            .RegisterException<InvalidSessionException>(exceptionLoggingDelegate)
            .RegisterException<InvalidRequestException>(exceptionLoggingDelegate)
            ;
    }

    /// <summary>
    /// Keys are exact exception types, so a subclass of a registered type is not found here and
    /// falls back to DefaultExceptionLogging.
    /// </summary>
    protected ConcurrentDictionary<Type, CmsExceptionTypeDelegate> exceptionTypeDelegates = new ConcurrentDictionary<Type, CmsExceptionTypeDelegate>();

    public CmsExceptionTypeDelegate? GetHandler<T>() where T : Exception
    {
        return this.GetHandler(typeof(T));
    }

    public virtual CmsExceptionTypeDelegate? GetHandler(Type? exceptionType)
    {
        CmsExceptionTypeDelegate? handler = null;
        exceptionTypeDelegates.TryGetValue(exceptionType, out handler);

        return handler;
    }

    public virtual CmsExceptionHandler RegisterException<T>(CmsExceptionTypeDelegate exceptionTypeHandler) where T : Exception
    {
        // AddOrUpdate ignores any current delegate, so the last registration for a type wins.
        this.exceptionTypeDelegates.AddOrUpdate
            ( typeof(T)
            , exceptionTypeHandler
            , ((type, current) => exceptionTypeHandler)
            );

        return this;
    }

    public virtual void DefaultExceptionLogging(HttpContext context, Exception ex)
    {
        Logger?.LogError(ex, ex.Message + "\n" + ex.StackTrace);

        // CMS exceptions that carry a non-empty LogMessage are also written to the application log
        // under the Exception category.
        if (ex is CmsExceptionBase cmsExceptionBase)
        {
            if (!string.IsNullOrEmpty(cmsExceptionBase.LogMessage))
            {
                this.ApplicationLogging.Log("Exception", cmsExceptionBase.LogMessage, ApplicationLoggingLevel.Error);
            }
        }
    }

    /// <summary>
    /// Log the handled exception and write an error response
    /// </summary>
    /// <param name="context"></param>
    public virtual async Task HandleException(HttpContext context)
    {
        if (context?.Response == null)
        {
            Logger.Log(LogLevel.Information, "HandleException called with no context ");

            return;
        }

        // The feature holds the error captured by the exception handler middleware.
        var contextFeature = context.Features.Get<IExceptionHandlerFeature>();

        var ex = contextFeature.Error;

        StringBuilder builder = new StringBuilder();
        context.Response.ContentType = "text/html";
        // CMS exceptions supply their own status and any other type gets 500. For example, an
        // InvalidOperationException is not a CmsExceptionBase, so the cast yields null and 500 is
        // used.
        context.Response.StatusCode = (ex as CmsExceptionBase)?.StatusCode ?? StatusCodes.Status500InternalServerError;

        if (ex != null)
        {
            builder.AppendLine( $"Exception: {ex.Message}" )
                   .AppendLine( $"Stacktrace: {ex.StackTrace}" );
        }
        else
        {
            builder.AppendLine("Exception is null");
        }
        // The request URI, referrer, ajax flag and user agent join the diagnostic text, which is
        // logged as one Error entry before any response is written.
        if(context.Request != null)
        {
            builder.AppendLine( $"Uri: {context.Request.Uri()}" )
                   .AppendLine( $"Referrer: {context.Request.Referer()}" )
                   .AppendLine( $"ajax request: {context.Request.IsAjaxRequest()}" )
                   .AppendLine( $"useragent: {context.Request.UserAgent()}" );
        }

        var remoteIp = context.Request?.RemoteIPAddres();

        if (remoteIp != null)
        {
            builder.AppendLine( $"IP: {remoteIp.address}" )
                   .AppendLine( $"Behindproxy: {remoteIp.behindProxy}" );
        }

        Logger.Log(LogLevel.Error, builder.ToString());

        // Without an exception only a plain text message is written, although the content type
        // stays text/html.
        if (ex == null)
        {
            Logger.Log(LogLevel.Debug, "Unknown (null) exception");
            await context.Response.WriteAsync("Unknown (null) exception")
                         .ConfigureAwait(false);

            return;
        }

        // The message is HTML-encoded before it goes into the page, so a message like a<b is
        // written as <h1>a&lt;b</h1>.
        var err = "<h1>" + WebUtility.HtmlEncode(ex.Message) + "</h1>";

        // A failure in the application log is swallowed so the response is still written.
        try
        {
            ApplicationLogging.Log(ex.GetType().Name, ex.Message + "\n" + ex.StackTrace, ApplicationLoggingLevel.Error);
        }
        catch
        {
        }

        // The exception also goes through its per-type delegate or the default logging.
        this.LogException(context, ex);

        await context.Response.WriteAsync(err)
                     .ConfigureAwait(false);
    }

    /// <summary>
    /// Returns true only when a registered delegate took the exception; returns false for null and
    /// when default logging was used.
    /// </summary>
    public virtual bool LogException(HttpContext context, Exception? exception)
    {
        if (exception == null)
        {
            Logger.Log(LogLevel.Debug, "LogException is called with a null exception");
            return false;
        }

        Type exceptionType = exception.GetType();
        CmsExceptionTypeDelegate? handler = this.GetHandler(exceptionType);

        if (handler != null)
        {
            handler(context, exception);
            return true;
        }

        this.DefaultExceptionLogging(context, exception);

        return false;
    }

    public virtual CmsExceptionHandlerContainer ExceptionHandlerContainer { get; protected set; }
}
