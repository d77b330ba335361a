/*
 * Base for per-request helpers around the current HttpContext, which is captured once at
 * construction and must exist. It lazily caches whether the request is Ajax or HTTPS, hands out
 * counter-based client ids, and offers a store with one object per type for the lifetime of the
 * helper.
 */
using System.Threading;
using Microsoft.AspNetCore.Http;
using QuaraNo.Cms.Common;
using QuaraNo.Common;

namespace QuaraNo.Cms.Requests;

public abstract class HttpRequestHelperBase {
    private          int                       _uniqueClientIdCounter;
    private          bool?                     isAjaxRequest;
    protected        ISessionContainer         _session;
    private          bool?                     _ishttps;
    private          Dictionary<Type, object>? _objectStorage = new();
    public HttpRequestHelperBase(IHttpContextAccessor httpContextAccessor) {
        // Construction fails immediately outside an HTTP request, so Context is never null
        // afterwards through this constructor.
        Context = httpContextAccessor.HttpContext ?? throw new Exception("HttpContext is missing");
    }
    public virtual CmsRequestContextStack Stack { get; protected set; }

    public virtual RequestDomainContainer.DomainModel RequestDomain { get; protected set; }
    public virtual IDomainEntity                      Domain        => RequestDomain;

    public virtual IDomainDnsEntity DomainDns { get; protected set; }

    /// <summary>
    /// Interlocked.Increment gives concurrent callers distinct numbers. The first call yields
    /// "clientId1" and the next "clientId2", and both overloads share the counter, so
    /// UniqueClientId("x") after those yields "x3".
    /// </summary>
    public virtual string UniqueClientId() => $"clientId{Interlocked.Increment(ref _uniqueClientIdCounter)}";

    public virtual string UniqueClientId(string prefix) =>
        $"{prefix}{Interlocked.Increment(ref _uniqueClientIdCounter)}";

    /// <summary>
    /// The nullable backing field with ??= evaluates the request check once per helper and reuses
    /// the answer.
    /// </summary>
    public virtual bool IsAjaxRequest => isAjaxRequest ??= Request.IsAjaxRequest();

    /// <summary>
    /// The scheme string is converted to HttpProtocols and compared once, with the result cached
    /// like IsAjaxRequest.
    /// </summary>
    public virtual bool IsHttps => _ishttps ??= ConvertValue.To<HttpProtocols>(Request.Scheme) == HttpProtocols.Https;

    public virtual bool IsLocalThread => false;

    public virtual HttpContext Context { get; private set; }

    public virtual HttpRequest Request => Context?.Request;

    public virtual HttpResponse Response => Context?.Response;
    public virtual bool         StorageContains(Type objectType) => _objectStorage.ContainsKey(objectType);

    public virtual T Storage<T>()
    {
        if (_objectStorage.ContainsKey(typeof(T)))
        {
            return ( T ) _objectStorage[typeof(T)];
        }

        return default;
    }
    /// <summary>
    /// Overwrites an existing value for T or adds one, and returns the value passed in.
    /// </summary>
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
    /// The callback runs only the first time T is requested, and later calls return the stored
    /// object. Keys are the exact type argument, so Storage&lt;object&gt; and Storage&lt;string&gt;
    /// are separate slots.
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
}
