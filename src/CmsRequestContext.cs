/*
 * Per-request context carrying services, the signed-in account, session, domain and DNS data, a
 * context stack and typed storage; it is disposable.
 */
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Requests;
using QuaraNo.Cms.TrackMutations;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms;

public interface CmsRequestContext:CmsRequestLoggingContext,IDisposable
{
	IServiceProvider Services { get; }

	iAccountModel Account { get; set; }
	
	ISessionContainer Session { get; }
	
	IDomainEntity Domain { get; } 
	
	IDomainDnsEntity DomainDns { get;}
	
	CmsRequestContextStack Stack { get; }

	bool IsLocalThread { get; }

	CmsRequestedDomainResult SetDomain(ICmsDomainContext domainContext);

	CmsRequestedDomainResult ValidateRequest();

	/// <summary>
	/// Storage&lt;T&gt; is keyed by type: one overload reads, one stores a new value, and one takes
	/// a factory named for use when nothing is stored; HasStorage&lt;T&gt; tests presence.
	/// </summary>
	T Storage<T>();
	T Storage<T>(T newValue);
	T Storage<T>(CreateStorageObjectByTypeDelegate<T> callbackOnNull);
	bool HasStorage<T>();


	/// <summary>
	/// Typed session cookie values, constrained to classes with a parameterless constructor; the
	/// results are nullable.
	/// </summary>
	T? SessionCookie<T>() where T:class,new();
	T? SessionCookie<T>(T value) where T:class,new();
	T? SessionCookie<T>(T value,string prefix) where T:class,new();
}

	/// <summary>
	/// Factory with no arguments that returns a new T, as passed to Storage&lt;T&gt;.
	/// </summary>
	public delegate T CreateStorageObjectByTypeDelegate<T>();
