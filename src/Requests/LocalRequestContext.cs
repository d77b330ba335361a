/*
 * Request context for work outside an HTTP request, created and pushed by the stack extensions. It
 * carries the service provider, domain, DNS entry and account. Session cookie, domain-setting and
 * validation members do nothing and return null or default. Dispose, also called from the
 * finalizer, pops the context when it is still current and drops its references. Its storage
 * members behave like those of HttpRequestHelperBase.
 */
using System.Globalization;
using Microsoft.Extensions.DependencyInjection;
using QuaraNo.Cms.Common;

namespace QuaraNo.Cms.Requests;

public partial class LocalRequestContext : CmsRequestContext, CmsRequestLoggingContext {
    protected int _disposed;

    /// <summary>
    /// Reports true, as opposed to HttpRequestHelperBase, which reports false.
    /// </summary>
    public virtual bool IsLocalThread { get; } = true;

    public LocalRequestContext(IServiceProvider  services, CmsRequestContextStack stack, IDomainEntity domain,
                               IDomainDnsEntity  domainName, iAccountModel        account) {
        Stack       = stack;
        Services    = services;
        Domain      = domain;
        DomainDns   = domainName;
        Account     = account;
    }

    public virtual CmsRequestContextStack Stack { get; protected set; }

    public virtual IServiceProvider Services { get; private set; }

    public virtual Thread CurrentThread { get; private set; }

    public virtual bool DisableRequestLogging { get; set; }

    public virtual bool DisableSessionRequestLogging { get; set; }

    public virtual CmsRequestedDomainResult SetDomain(ICmsDomainContext domainContext) => null;

    public virtual CultureInfo UpdateCultureByDomain(IDomainEntity domain, bool isLocal) => null;

    public virtual CmsRequestedDomainResult ValidateRequest() => null;

    public virtual iAccountModel Account { get; set; }

    public virtual ISessionContainer Session { get; private set; }

    public virtual IDomainEntity Domain { get; private set; }

    public virtual IDomainDnsEntity DomainDns { get; private set; }

    public virtual RequestClientVersionTokenModel RequestClientVersionToken { get; private set; }

    public virtual bool AllowTracking { get; private set; }

    /// <summary>
    /// The finalizer routes through Dispose, so a context that was never disposed can still be
    /// popped during garbage collection.
    /// </summary>
    ~LocalRequestContext() {
        Dispose();
    }

    public virtual void Dispose() {
        // The atomic exchange lets only the first caller run the cleanup, whether the calls come
        // from user code, the finalizer or several threads.
        if (Interlocked.Exchange(ref _disposed, 1) == 1) {
            return;
        }

        // Pops only when this context is the top entry, so disposing out of order leaves other
        // contexts on the stack untouched.
        if (Stack != null && !Stack.IsDisposed && ReferenceEquals(Stack.Current, this))
        {
            Stack.Pop();
        }

        Services                  = null;
        Domain                    = null;
        DomainDns                 = null;
        Account                   = null;
        RequestClientVersionToken = null;
        // Stored objects are dropped with the context, and the dictionary reference is cleared
        // after emptying it.
        _objectStorage?.Clear();
        _objectStorage = null;
    }

    /// <summary>
    /// With no HTTP response there are no cookies, so all three overloads ignore their arguments
    /// and return null.
    /// </summary>
    public virtual T SessionCookie<T>() where T : class, new() => default(T);

    public virtual T SessionCookie<T>(T value) where T : class, new() => default(T);

    public virtual T SessionCookie<T>(T value, string prefix) where T : class, new() => default(T);

    private          Dictionary<Type, object>? _objectStorage = new();
    public virtual bool                        StorageContains(Type objectType) => _objectStorage.ContainsKey(objectType);

    public virtual T Storage<T>()
    {
        if (_objectStorage.ContainsKey(typeof(T)))
        {
            return ( T ) _objectStorage[typeof(T)];
        }

        return default(T);
    }

    public virtual T Storage<T>(T newValue)
    {
        var type = typeof(T);

        if (_objectStorage.ContainsKey(type))
        {
            _objectStorage[type] = newValue;
        }
        else
        {
            _objectStorage.Add(type, newValue);
        }

        return newValue;
    }

    /// <summary>
    /// The callback result is stored even when it is null, so the callback is not invoked again for
    /// the same T.
    /// </summary>
    public virtual T Storage<T>(CreateStorageObjectByTypeDelegate<T> callback)
    {
        var result  = default(T);

        if (_objectStorage.ContainsKey(typeof(T)))
        {
            result = ( T ) _objectStorage[typeof(T)];
        }
        else
        {
            result = callback.Invoke();
            _objectStorage.Add(typeof(T), result);
        }

        return result;
    }

    public virtual bool HasStorage<T>() => _objectStorage.ContainsKey(typeof(T));
    public virtual CmsRequestLogger RequestLogger { get; }
}
