/*
 * RequestHelper is the per-request context. ValidateRequest resolves the domain through SetDomain,
 * then DetectDomainRefresh, which may call CheckRefreshTo; the outcome is a redirect decision and
 * a culture. RequestHelper also reads and writes session cookies, either encrypted or as JWT, and
 * loads the session and account on demand. On Dispose it pops itself from the context stack,
 * stamps the account's access time and runs any registered callbacks. RequestHelperMiddleware
 * calls ValidateRequest early in each request, applies the domain culture and may end the request
 * with a redirect, depending on the application profile. AddRequestHelper registers these
 * services. It resolves CmsRequestContext from the top of the scope's stack, or by pushing the
 * RequestHelper for non-local domains.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Microsoft.Extensions.Logging;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;

using QuaraNo.Common;
using QuaraNo.Cms.Entities;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Account;
using QuaraNo.Cms.Session;
using QuaraNo.Orm;
using QuaraNo.Orm.Entities;


namespace QuaraNo.Cms.Requests
{
    /// <summary>
    /// Handles all the http request that comes in
    /// </summary>
    public class RequestHelper : HttpRequestHelperBase, CmsOnlineRequestContext
    {
        public readonly CmsApplicationInfo CmsApplicationInfo;
        public readonly IWebHostEnvironment HostEnvironment;
        public readonly IDomainRequestService DomainRequestService;
        public readonly ILogger Logger;
        public readonly ISessionHelper SessionHelper;

        private Dictionary<int, string> _scripts = new Dictionary<int, string>();

        /// <summary>
        /// The constructor only stores dependencies; the domain, the session and the logger are
        /// resolved later, when first used.
        /// </summary>
        public RequestHelper(IServiceProvider services, ISessionHelper sessionHelper, ILogger<RequestHelper> logger, IHttpContextAccessor httpContextAccessor, IWebHostEnvironment hostEnvironment, ICmsDomainContext domainContext, IDomainRequestService domainRequestService
            , CmsRequestContextStack cmsRequestContextStack, CmsApplicationInfo cmsApplicationInfo
            ) : base(httpContextAccessor)
        {
            this.Logger = logger;
            this.Services = services;
            this.HostEnvironment = hostEnvironment;
            CmsApplicationInfo = cmsApplicationInfo;
            this.DomainRequestService = domainRequestService;
            this.DomainContext = domainContext;
            this.SessionHelper = sessionHelper;
            this.Stack = cmsRequestContextStack;
        }

        public virtual IServiceProvider Services { get; private set; }


        public virtual ICmsDomainContext DomainContext { get; private set; }

        public virtual bool InException { get; set; }

        public virtual bool DisableRequestLogging { get; set; }
        public virtual bool DisableSessionRequestLogging { get; set; }

        protected List<iExecuteOnDispose> _ExecuteOnDispose;
        /// <summary>
        /// The list is created on first access. Dispose checks the backing field, so a request that
        /// never registered a callback never allocates it.
        /// </summary>
        public List<iExecuteOnDispose> ExecuteOnDispose
        {
            get
            {
                return _ExecuteOnDispose ?? (_ExecuteOnDispose = new List<iExecuteOnDispose>());
            }
        }



        /// <summary>
        /// This character separates an optional prefix from the encrypted payload of a non-JWT
        /// cookie.
        /// </summary>
        public const char SessionCookiePrefixSeperator = '/';
        /// <summary>
        /// Returns a object if the encrypted cookie has not been altered
        /// </summary>
        /// <typeparam name="T">The CMS cookie identifier attribute has to be applied to the model</typeparam>
        public virtual T SessionCookie<T>() where T : class, new()
        {

            // Every failure ends in the catch below and returns null: a missing attribute, an
            // empty cookie id (including the exception thrown here) and a failed decrypt or JWT
            // decode.
            string name = null;
            try
            {

                var attr = this.GetSessionCookieIdentifierAttribute<T>();
                if (string.IsNullOrEmpty(name = attr?.GetCookieID(this)))
                {
                    throw new Exception($"Object is missing its {nameof(SessionCookieIdentifierAttribute)}");
                }


                string v = null;
                // A cookie that is absent or empty yields null without touching the response.
                if (string.IsNullOrEmpty(v = Request.Cookies[name]))
                {
                    return default(T);
                }

                T result = default(T);

                if (attr.UseJwt)
                {
                    result = this.EncryptedKey().DecodeJwt<T>(v);
                }
                else
                {
                    int index = -1;
                    // With Prefix set, everything after the first separator is decrypted. For
                    // example, "en/ENC" gives index 2, so "ENC" is decrypted. A value with no
                    // separator is decrypted whole.
                    if (attr.Prefix && (index = v.IndexOf(SessionCookiePrefixSeperator)) >= 0)
                    {
                        result = this.EncryptedKey().DecryptObject<T>(v.Substring(index + 1));
                    }
                    else
                    {
                        result = this.EncryptedKey().DecryptObject<T>(v);
                    }
                }


                if (result == null)
                {
                    return default(T);
                }

                // On a successful read, the unchanged value is sent back with freshly created
                // options.
                Response.Cookies.Append(name, v, attr.CreateOptions(this));
                return result;
            }
            catch
            {
                return default(T);
            }
        }
        public virtual T SessionCookie<T>(T model) where T : class, new()
        {
            // The prefix passes as null, so a prefixed cookie is written with an empty prefix, as
            // "/ENC".
            return SessionCookie<T>(model, null);
        }
        public virtual T SessionCookie<T>(T model, string prefix) where T : class, new()
        {
            // Nothing here catches exceptions, so a missing attribute or an empty cookie id
            // reaches the caller.
            var attr = this.GetSessionCookieIdentifierAttribute<T>();
            bool prefixHasValue = attr.Prefix;
            string name = null;
            if (string.IsNullOrEmpty(name = attr.GetCookieID(this)))
            {
                throw new Exception("Missing cookie key definition");
            }

            // Set-Cookie entries already queued for this name in the same response are dropped
            // first, so only this write is sent.
            RemoveExistingCookieFromHeaders(Response, name);
            var options = attr.CreateOptions(this);
            // A null model deletes the cookie: its value is empty, it expires at the minimum date
            // and its MaxAge is negative.
            if (model == null)
            {
                //setting a zero date, so that the browser deletes it. 
                options.Expires = DateTimeOffset.MinValue;
                options.MaxAge = TimeSpan.FromSeconds(-1);
                Response.Cookies.Append(name, "", options);
            }
            else
            {
                bool useJwt = attr.UseJwt;
                string v = useJwt
                    ? this.EncryptedKey().EncodeJwt(model)
                    : this.EncryptedKey().EncryptObject(model);

                if (!useJwt && prefixHasValue)
                {
                    // The prefix applies only to non-JWT cookies with Prefix set; prefix "en" and
                    // payload "ENC" give "en/ENC".
                    v = (!string.IsNullOrEmpty(prefix) ? prefix : "") + RequestHelper.SessionCookiePrefixSeperator + v;
                }

                Response.Cookies.Append(name, v, options);
            }

            return model;
        }

        protected virtual void RemoveExistingCookieFromHeaders(HttpResponse response, string cookieName)
        {
            if (response?.Headers == null) { return; }

            // The header name is matched ignoring case, and the list is copied before the loop
            // because the loop changes the header collection.
            var setCookieHeaders = response.Headers
                .Where(h => String.Equals(h.Key, "Set-Cookie", StringComparison.CurrentCultureIgnoreCase))
                .ToList();

            foreach (var header in setCookieHeaders)
            {
                // Values that start with the cookie name are removed; if none remain, the whole
                // header is removed.
                var kept = header.Value.Where(v => v == null || !v.StartsWith(cookieName)).ToArray();
                if (kept.Length == 0) { response.Headers.Remove(header.Key); }
                else { response.Headers[header.Key] = kept; }
            }
        }

        private int _disposed = 0;
        public virtual bool IsDisposed
        {
            get
            {

                return _disposed != 0;
            }
        }

        public virtual new void Dispose()
        {
            // Interlocked.Exchange lets only the first call proceed, even if Dispose is called
            // twice or from two threads at once.
            if (Interlocked.Exchange(ref _disposed, 1) != 0)
            {
                return;
            }
            // The disposed flag is already set when this throws, so a later call returns early
            // instead.
            if (IsLocalThread)
            {
                throw new NotImplementedException("Threaded requestHelper context is not implemented");
            }
            var s = this.Stack;
            // The helper pops the stack only when it is the current entry, so disposing a helper
            // that is not on top leaves other contexts in place.
            if (s != null && !s.IsDisposed && s.Current == this)
            {
                s.Pop();
            }
            // For a loaded session with a CMS account, the account's DateAccess is written
            // straight to the database with the current time.
            if(HasSession && Account is CmsAccountModel acc)
            {
                using (var h = EntityHelper.Create())
                {
                    h.UpdateDirect<AccountEntity>(new AccountEntity() { DateAccess = DateTime.Now }, AccountFields.Id == acc.Id);
                }
            }

            if (_ExecuteOnDispose != null)
            {
                foreach (var i in ExecuteOnDispose)
                {
                    // Each callback runs in its own try block, so one that fails is logged and the
                    // rest still run.
                    try
                    {
                        i.Execute(this);
                    }
                    catch (Exception ex)
                    {
                        Logger.LogError(ex, ex.Message + "\n" + ex.StackTrace);
                    }
                }
            }
            _ExecuteOnDispose = null;

            Services = null;
            _session = null;
            _manualAccount = null;
        }

        private QuaraNo.Cms.Common.iAccountModel _manualAccount;
        public virtual QuaraNo.Cms.Common.iAccountModel Account
        {
            get
            {
                // A manually assigned account overrides the session account; reading this property
                // may load the session.
                if(_manualAccount!=null) { return _manualAccount; }
                return this.Session != null && this.Session.HasSession() ? (Session.Account) : (null);
            }
            set
            {
                _manualAccount = value;
            }
        }


        public virtual bool HasSession
        {
            get
            {

                // This reads the field, so unlike Session it never triggers loading the session;
                // it is false until Session has been read.
                return _session != null && Session.HasSession();
            }
        }
        /// <summary>
        /// Strict enforcement as it casts a database entity for the page. 
        /// </summary>
        public virtual ISessionContainer Session
        {
            get
            {

                // The session is loaded on first read and never on a local thread, where it stays
                // null. The second argument is true for requests that are not AJAX.
                if (_session == null && !this.IsLocalThread)
                {
                    _session = SessionHelper.Current(this, !(this.IsAjaxRequest));

                    if (!DisableSessionRequestLogging)
                    {
                        // Only a CmsEntitySession is linked to the request logger: its details are
                        // pushed at once and again on every OnSessionUpdate.
                        if (_session is CmsEntitySession ces)
                        {
                            ces.OnSessionUpdate += (session) => {
                                RequestLogger?.SetSessionDetails(session);
                            };
                            if (_session != null)
                            {
                                RequestLogger?.SetSessionDetails(ces);
                            }
                        }

                    }

                }
                return _session;
            }
        }


        public virtual CmsRequestLogger RequestLogger
        {
            get
            {
                // The logger is obtained from Services through the Storage factory.
                return this.Storage<CmsRequestLogger>(() =>
                {
                    return Services.GetService<CmsRequestLogger>();
                });
            }
        }

        public virtual string SessionRequestValidator()
        {
            var encr = this.EncryptedKey();
            // The validator bundles the account id, the session id (when a session exists) and a
            // random R, and returns them as one encrypted string.
            var o = new SessionRequestValidationModel()
            {
                A = this.Account?.Id
                ,
                I = Session.HasSession() ? Session.SessionId : null
                ,
                R = this.Random().Int32(99999)
            };

            return encr.EncryptObject(o);
        }


        public virtual bool HasLoggedInSession
        {
            get
            {
                // This also reads the field, so it stays false when the session was never loaded,
                // without loading it.
                return this._session?.HasAccount() ?? false;
            }
        }


        public virtual string Layout { get; set; }


        /// <summary>
        ///  If the request originates from loopback (aka. Localhost)
        /// </summary>
        public virtual bool IsLocalRequest
        {
            get
            {
                // With no HttpContext or no request, the code counts as local and returns true;
                // otherwise locality comes from the domain check.
                if (Context != null && Context.Request != null)
                {

                    var c = ValidateRequest();
                    return c?.IsLocal ?? false;
                }
                else
                {
                    return true;
                }
            }
        }

        public virtual CmsRequestedDomainResult ValidateRequest()
        {
            var requestHelper = this;
            // The domain check and the culture lookup run inside the Storage factory. A culture is
            // only set for non-local domains whose available language resolves.
            return requestHelper.Storage<CmsRequestedDomainResult>(() =>
            {
                ICmsDomainContext context = this.GetService<ICmsDomainContext>();

                var domainResult = SetDomain(context);
                domainResult.DomainCultureInfo = !domainResult.IsLocal && context.GetAvailableLanguageForDomain(requestHelper) is AvailableCultures c ? requestHelper.Culture().GetCultureInfo(c) : null;

                return domainResult;
            });
        }

        /// <summary>
        /// Internal, this is checking if we should redirect the request to a different dns
        /// Should only be done on the first landing page. 
        /// </summary>
        /// <returns></returns>
        public virtual IDomainDnsEntity CheckRefreshTo(ICmsDomainContext localDomainContext)
        {
            var domain = localDomainContext.Domain;
            var currentDns = localDomainContext.DomainDns;


            // First rule: the request matched on DNS, the domain forces its primary DNS, and the
            // current DNS entry forces the default while not being the default. In that case the
            // default DNS record is returned.
            if (localDomainContext.Choice is DomainRequestChoice choice && choice == DomainRequestChoice.MatchOnDns
                
                && domain.FkDefaultDns is uint  fkDefault && domain.ForcePrimaryDns && currentDns != null)
            {
                if(currentDns.ForceDefaultDns==true &&  !(currentDns.Id == fkDefault))
                {
                    return DomainRequestService.GetDomainDnsById(localDomainContext.Domain.FkDefaultDns.Value);
                }
            }

            // Second rule: the primary DNS is forced and the host did not match any DNS entry, so
            // the default DNS is returned.
            if (domain.ForcePrimaryDns && domain.FkDefaultDns is uint fk && !localDomainContext.IsMatch)
            {
                return DomainRequestService.GetDomainDnsById(localDomainContext.Domain.FkDefaultDns.Value);
            }
 
            // Third rule: the primary DNS is forced and the current DNS is missing or differs. For
            // example, FkDefaultDns 5 and current id 7 return DNS 5.
            if (domain.ForcePrimaryDns && domain.FkDefaultDns is uint defaultDnsId && (currentDns == null || !(currentDns.Id == defaultDnsId)))
            {
                return DomainRequestService.GetDomainDnsById(localDomainContext.Domain.FkDefaultDns.Value);
            }

            // Last rule: even without ForcePrimaryDns, a current DNS entry flagged ForceDefaultDns
            // points to the domain's default DNS, if one is set. When no rule applies, null means
            // no DNS redirect.
            if (currentDns != null)
            {
                if (currentDns.ForceDefaultDns == true && domain.FkDefaultDns != null && !(currentDns.Id == domain.FkDefaultDns))
                {
                    return DomainRequestService.GetDomainDnsById(localDomainContext.Domain.FkDefaultDns.Value);
                }

            }

            return null;
        }


        /// <summary>
        /// Initialized the request, to determinate if its a domain (site) we are handling
        /// </summary>
        /// <param name="domainContext"></param>
        public virtual CmsRequestedDomainResult SetDomain(ICmsDomainContext domainContext)
        {
            // A host with no resolved domain becomes a PageNotFoundException, so unknown hosts end
            // as not found.
            if (domainContext?.Domain == null)
            {
                throw new PageNotFoundException();

            }
            // RequestDomain and DomainDns are stored before the redirect is worked out, because
            // the result returns RequestDomain.
            this.RequestDomain = new RequestDomainContainer.DomainModel(domainContext.Domain);
            this.DomainDns = domainContext.DomainDns;
            return DetectDomainRefresh(domainContext);
        }

        public virtual CmsRequestedDomainResult DetectDomainRefresh(ICmsDomainContext  domainContext)
        {
            IDomainDnsEntity redirectDns = null;
            Uri redirectUri = null;
            // A local request never gets a redirect.
            if (!domainContext.IsLocal)
            {
                // A domain whose role is Redirect sends every request to its configured URL, with
                // the default port normalised.
                if (domainContext.Domain.Role == DomainRole.Redirect)
                {

                    redirectUri = new Uri(domainContext.Domain.Redirect).FixDefaultPort();
                }
                else if(domainContext.Choice == DomainRequestChoice.FallbackToDefault)
                {
                    redirectDns = domainContext.DomainDns;
                }
                else
                {
                    redirectDns = CheckRefreshTo(domainContext);
                }
            }

            // A DNS redirect applies only to requests that are not AJAX and that have a known
            // request URI. The URI keeps its path and changes host, and becomes https when the
            // domain is HttpsOnly.
            if (!domainContext.IsLocal && !(redirectUri != null))
            {
                if (redirectDns != null  && !domainContext.IsAjaxRequest)
                {

                    if (domainContext.RequestUri != null)
                    {
                        redirectUri = domainContext.RequestUri
                            .RewriteTo(redirectDns.Dns
                            , domainContext.Domain.Protocols == DomainProtocols.HttpsOnly ? HttpProtocols.Https : (HttpProtocols?)null
                            );
                    }
                }
                else if (domainContext.Domain.Protocols == DomainProtocols.HttpsOnly && !domainContext.IsHttps && !domainContext.BehindProxy && domainContext.RequestUri != null
                    )
                {
                    redirectUri = domainContext.RequestUri.RewriteToScheme(HttpProtocols.Https);
                }

            }


            return new CmsRequestedDomainResult()
            {
                Current = this.RequestDomain
                ,
                CurrentDns = domainContext.DomainDns
                ,
                IsLocal = domainContext.IsLocal,
                Redirect = redirectUri
                ,
                BehindProxy = DomainContext.BehindProxy,
                Protocol = DomainContext.Protocol
                ,
                IsDnsMatch= DomainContext.IsMatch,
                Hostname = DomainContext.RequestedHostname

            };

        }

    }

    public class RequestHelperMiddleware
    {

        public readonly RequestDelegate _next;

        public ILogger<RequestHelperMiddleware> Logger;
        public readonly CmsSettingsHelper Settings;
        public readonly CmsApplicationInfo ApplicationInfo;


        public RequestHelperMiddleware(RequestDelegate next, CmsApplicationInfo applicationInfo, CmsSettingsHelper settings, ILogger<RequestHelperMiddleware> logger)
        {
            _next = next;
            Logger = logger;
            Settings = settings;
            this.ApplicationInfo = applicationInfo;
        }

        public async Task Invoke(HttpContext context)
        {
            // RequestHelper is registered as scoped, so this is the same instance later code in
            // the request resolves, and its stored domain result is reused.
            var helper = context.RequestServices.GetService<RequestHelper>();

            var domainResult = helper.ValidateRequest();
            bool requireRedirect = false;
            // Under the Test profile, StagingSkipRedirect turns redirects off. Production and any
            // unlisted profile redirect whenever Redirect is set. Development never redirects.
            switch (ApplicationInfo.ApplicationProfile)
            {
                case CmsApplicationProfile.Test:
                    requireRedirect = Settings.StagingSkipRedirect == true ? false : (domainResult.Redirect != null);
                    break;
                case CmsApplicationProfile.Production:
                default:
                    requireRedirect = domainResult.Redirect != null;
                    break;
                case CmsApplicationProfile.Development:
                    break;
            }

            var cultureInfo = domainResult.DomainCultureInfo;

            if (cultureInfo != null)
            {
                // The domain culture is applied before the next middleware, so downstream handlers
                // run with it.
                helper.Culture().SetCulture(domainResult.DomainCultureInfo);
            }

            if (Settings.DebugRedirecting)
            {
                DebugLogging(domainResult, requireRedirect);
            }

            if (requireRedirect) {
                // The redirect is temporary (a 302), and the request ends here without calling the
                // next middleware.
                context.Response.Redirect(domainResult.Redirect.OriginalString, false);
                return;
            }

            await _next.Invoke(context);

            return;
        }

        protected void DebugLogging(CmsRequestedDomainResult domainMatch, bool requiresRedirect)
        {
            Logger?.LogInformation($"{domainMatch?.Hostname} " +
                   $"domain={domainMatch?.Current?.Id} " +
                   $"dns={domainMatch?.CurrentDns?.Id} " +
                   $"BehindProxy={domainMatch.BehindProxy} " +
                   $"IsDnsMatch={domainMatch.IsDnsMatch} " +
                   $"Redirect={domainMatch.Redirect} " +
                   $"requiresRedirect={requiresRedirect}");
        }

    }
    public static class RequestHelperMiddlewareExtension
    {


        public static void AddRequestHelper(this IServiceCollection services)
        {



            // Sessions and culture containers are transient, the context stack is per scope, and
            // the domain service is a single shared instance.
            services.AddTransient<CmsEntitySession>();  
            services.AddTransient<CmsRequestContextCultureContainer>();
            services.AddScoped<CmsRequestContextStack>();
            services.AddSingleton<IDomainRequestService, DomainRequestService>();

            // The domain is resolved once per scope from the current HttpContext by the domain
            // request service.
            services.AddScoped<ICmsDomainContext>(s => {

                var http = s.GetRequiredService<IHttpContextAccessor>()?.HttpContext;
                var domainR = s.GetService<IDomainRequestService>();

                return domainR.GetDomain(http);

            });

            services.AddScoped<RequestHelper, RequestHelper>();


            // An existing context on top of the stack is reused. Otherwise a non-local domain
            // pushes this scope's RequestHelper and returns what Push returns, and a local domain
            // gets a context built by the stack.
            services.AddScoped<CmsRequestContext, CmsRequestContext>((c) =>
            {

                var stack = c.GetService<CmsRequestContextStack>();


                if (stack.Current is CmsRequestContext current)
                {
                    return current;
                }
                else
                {
                    var domain = c.GetService<ICmsDomainContext>();

                    if (!domain.IsLocal)
                    {
                        var rh = c.GetService<RequestHelper>();
                        return stack.Push(rh);
                    }
                    else
                    {
                        return stack.CreateLocalRequestContext();
                    }


                }
            });
        }


        /// <summary>
        /// The middleware resolves RequestHelper from the request services, so AddRequestHelper
        /// must have registered it.
        /// </summary>
        public static IApplicationBuilder UseRequestHelperMiddleware(this IApplicationBuilder app)
        {
            app.UseMiddleware<RequestHelperMiddleware>();
            return app;
        }

    }

    public class MissingUserAgentException : CmsExceptionBase
    {

        /// <summary>
        /// Every constructor of this exception reports BadRequest; they differ only in message and
        /// inner exception.
        /// </summary>
        public MissingUserAgentException() : base(HttpStatusCodes.BadRequest, "Missing useragent")
        {

        }

        public MissingUserAgentException(Exception ex) : base(HttpStatusCodes.BadRequest, "Missing useragent", ex)
        {
        }

        public MissingUserAgentException(string msg) : base(HttpStatusCodes.BadRequest, msg)
        {

        }
    }
}
