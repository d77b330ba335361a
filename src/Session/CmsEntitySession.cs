/*
 * Holds one request's session state and keeps it in step with a session database row and a cookie
 * that carries the row id and a random value. The static Current reads the cookie, loads the
 * matching row for the domain and checks its random value, state, timeout and account. It then
 * returns either a filled or an empty session object. Mutators such as AttachAccount,
 * DetachAccount and SetCulture change the in-memory fields and then call SetSession, which updates
 * the existing row or inserts a new one and reissues the cookie. Destroy marks the row logged out
 * and wipes the cookie and the fields.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using Microsoft.Extensions.DependencyInjection;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Culture;
using QuaraNo.Cms.Entities;
using QuaraNo.Cms.Requests;
using QuaraNo.Orm.Entities;
using SessionEntity = QuaraNo.Cms.Entities.SessionEntity;

namespace QuaraNo.Cms.Session;

public class CmsEntitySession : ISessionContainer, ISessionImpersonatable
{
    public readonly CmsRequestContext RequestContext;
    public readonly CmsSettingsHelper SettingsHelper;
    public readonly CultureHelper CultureHelper;
    public readonly CmsEvents CmsEvents;


    /// <summary>
    /// Handlers receive the session whose SessionId setter just ran, including assignments that
    /// leave the id null.
    /// </summary>
    public delegate void SessionUpdateDelegate(CmsEntitySession session);

    public event SessionUpdateDelegate? OnSessionUpdate;

    public CmsEntitySession(CmsRequestContext requestContext, CmsSettingsHelper cmsSettingsHelper, CmsEvents cmsEvents)
    {
        RequestContext = requestContext;
        CmsEvents = cmsEvents;
        CultureHelper = requestContext.Culture();
    }

    public virtual uint? FkAccount { get; protected set; }
    public virtual uint? FkSessionCulture { get; protected set; }

    protected uint? _sessionId;

    public virtual uint? SessionId
    {
        // Zero and unset both read as null, since a lifted comparison of null with 0 is false.
        get
        {
            if (_sessionId > 0)
            {
                return _sessionId;
            }

            return null;
        }

        protected set
        {
            // A zero id is stored as null so HasSession treats it as no session; every assignment
            // raises OnSessionUpdate.
            _sessionId = value == 0 ? null : value;
            OnSessionUpdate?.Invoke(this);
        }
    }

    public virtual ICmsSessionCookieModel? SessionCookie { get; protected set; }

    /// <summary>
    /// Empty when there is no live session, so an expired session prints nothing.
    /// </summary>
    public override string ToString() => HasSession() ? $"id={SessionId}, account=[{Account?.ToString() ?? "NULL"}]" : string.Empty;

    protected iAccountModel? _account;

    public virtual iAccountModel? Account
    {
        get => _account;
        // Keeps FkAccount in step with the account, because UpdateSessionEntity and
        // CreateSessionEntity write FkAccount rather than the model.
        private set
        {
            if (value == null)
            {
                FkAccount = null;
                _account = null;
                return;
            }

            _account = value;
            FkAccount = _account.Id;
        }
    }

    public virtual eSessionState? Status { get; protected set; }
    public virtual bool Expired => Status == eSessionState.Expired;

    /// <summary>
    /// An Expired status hides a stored id, so an expired session counts as no session.
    /// </summary>
    public virtual bool HasSession() => _sessionId.HasValue && !Expired;

    public virtual bool ChangePasswordRequired { get; private set; }

    /// <summary>
    /// Acts only with a live session, and writes only the ChangePassword column of the row named by
    /// the cookie id, leaving the cookie and the random value unchanged.
    /// </summary>
    public virtual void SetChangePasswordRequired(bool value)
    {
        if (HasSession())
        {
            ChangePasswordRequired = value;
            using EntityHelper entityHelper = EntityHelper.Create();
            entityHelper.UpdateDirect<SessionEntity>(new SessionEntity { ChangePassword = ChangePasswordRequired }, SessionFields.Id == SessionCookie.Id);
        }
    }

    public virtual void AttachAccount(iAccountModel account)
    {
        // Refuses to replace an account on a live session; the account is set first and then
        // SetSession stores it, inserting a row if the cookie names none.
        if (HasAccount())
        {
            throw new SessionAccountAlreadySetException();
        }

        if (account == null)
        {
            throw new NullReferenceException("Missing account");
        }

        Account = account;
        SetSession();
    }

    public virtual void DetachAccount()
    {
        Account = null;
        SetSession();
    }

    /// <summary>
    /// Unlike AttachAccount, replaces any account already set without checking, then stores the
    /// change through SetSession.
    /// </summary>
    public virtual void ImpersonateAccount(iAccountModel account)
    {
        if (account == null)
        {
            throw new Exception("Missing account");
        }

        Account = account;
        SetSession();
    }

    public virtual bool HasAccount() => HasSession() && Account != null;

    public virtual void SetCulture(AvailableCultures language) => SetCulture(language, true);

    /// <summary>
    /// Applies every cache entry with that language and a non-null culture in turn, so with several
    /// matches the last wins and SetSession may run once per match; with no match nothing changes.
    /// </summary>
    public virtual void SetCulture(AvailableCultures language, bool updateSession)
    {
        foreach (CultureHelper.CultureModel culture in CultureHelper.CultureCache)
        {
            if (culture.LanguageCode == language && culture.Culture != null)
            {
                SetCulture(culture, updateSession);
            }
        }
    }

    public virtual void SetCulture(System.Globalization.CultureInfo culture) => SetCulture(culture, true);

    public virtual void SetCulture(CultureHelper.CultureModel culture, bool updateSession)
    {
        FkSessionCulture = culture.Id;

        if (updateSession)
        {
            SetSession();
        }
    }

    public virtual void SetCulture(System.Globalization.CultureInfo culture, bool updateSession)
    {
        // Matches by culture name ignoring case, e.g. "en-US" against a cached "en-us"; when
        // nothing matches, FkSessionCulture becomes null.
        FkSessionCulture = RequestContext.CultureCache().FirstOrDefault(c => string.Equals(c.Culture, culture.ToString(), StringComparison.OrdinalIgnoreCase))?.Id;

        if (updateSession)
        {
            SetSession();
        }
    }

    public virtual void SetCulture(CultureEntity culture, bool updateSession)
    {
        FkSessionCulture = culture.Id;

        if (updateSession)
        {
            SetSession();
        }
    }

    public virtual void UpdateSessionEntity()
    {
        using EntityHelper entityHelper = EntityHelper.Create();
        UpdateSessionEntity(entityHelper);
    }

    /// <summary>
    /// Writes account, culture, password flag and modified time to the row named by the cookie and
    /// gives it a new random value. The cookie is reissued with that value, because Current rejects
    /// a cookie whose random differs from the row's. Without a cookie id nothing is written and
    /// SessionId becomes null.
    /// </summary>
    public virtual void UpdateSessionEntity(EntityHelper entityHelper)
    {
        if (SessionCookie?.Id != null)
        {
            int random = RequestContext.Random().Int32(99999999);

            SessionEntity sessionEntity = new SessionEntity
            {
                FkAccount = FkAccount,
                FkCulture = FkSessionCulture,
                ChangePassword = ChangePasswordRequired,
                Random = random,
                DateModified = DateTime.Now
            };

            entityHelper.UpdateDirect(sessionEntity, SessionFields.Id == SessionCookie.Id);

            SetResponseCookie(SessionCookie.Id, sessionEntity.Random);
        }

        SessionId = SessionCookie?.Id;
    }

    public virtual void SetResponseCookie(SessionEntity entity) => SetResponseCookie(entity.Id, entity.Random);

    public virtual void SetResponseCookie(uint? fkSession, int? random) => SetResponseCookie(new CmsSessionCookieModel { Id = fkSession, Random = random });

    public virtual void SetResponseCookie<T>(T model) where T : class, ICmsSessionCookieModel, new()
    {
        // Storing the cookie also syncs SessionId to its id, which raises OnSessionUpdate.
        SessionCookie = RequestContext.SessionCookie<T>(model);
        SessionId = SessionCookie?.Id;
    }

    public virtual void SetSession()
    {
        using EntityHelper entityHelper = EntityHelper.Create();

        // An existing row is updated in place; only a request without a session cookie id gets a
        // newly inserted row and a fresh cookie.
        if (SessionCookie?.Id != null)
        {
            UpdateSessionEntity(entityHelper);
            return;
        }

        SessionEntity entity = CreateSessionEntity(entityHelper);
        SetSession(entityHelper, entity);
    }

    public virtual void SetSession(EntityHelper entityHelper, SessionEntity entity)
    {
        SessionId = entity.Id;
        FkSessionCulture = entity.FkCulture;
        Status = eSessionState.Active;

        // CreateSessionEntity always fills Random, so the throw only matters for an entity passed
        // in by another caller.
        SetResponseCookie(entity.Id, entity.Random ?? throw new NullReferenceException());
    }

    /// <summary>
    /// Inserts a row for the request's domain from the in-memory account, culture and password
    /// flag; a failed save throws CmsSessionCreationException instead of returning an unsaved
    /// entity.
    /// </summary>
    public virtual SessionEntity CreateSessionEntity(EntityHelper entityHelper)
    {
        SessionEntity entity = new SessionEntity
        {
            Random = RequestContext.Random().Int32(99999999),
            FkAccount = FkAccount,
            State = eSessionState.Active,
            DateCreated = DateTime.Now,
            DateModified = DateTime.Now,
            ChangePassword = ChangePasswordRequired,
            FkDomain = RequestContext.Domain.Id,
            FkCulture = FkSessionCulture
        };

        if (entityHelper.Save(entity) != true)
        {
            throw new CmsSessionCreationException();
        }

        return entity;
    }

    public void Clear()
    {
       // Writes the backing fields directly, so neither OnSessionUpdate nor the Account setter
       // runs; the database row and the cookie stay as they are.
       _sessionId = default(uint?);
        _account = default(iAccountModel?);
        FkSessionCulture = default(uint?);
        FkAccount = default(uint?);
        SessionCookie = default(ICmsSessionCookieModel?);
        ChangePasswordRequired = false;
        Status = default(eSessionState?);
    }

    public virtual System.Globalization.CultureInfo GetDefaultDomainCulture()
    {
        CultureEntity? culture = RequestContext.Domain.GetCultureInfoForDomain(RequestContext);

        // Falls back to the helper's default when the domain has no culture or that culture lacks
        // a language code.
        if (culture == null || culture.LanguageCode == null)
        {
            return CultureHelper.DefaultCulture;
        }

        return CultureHelper.GetCultureInfo(culture.LanguageCode.Value);
    }

    public void Destroy()
    {
        // The row update and the SessionDestroy event happen only when an id is held; the cookie
        // is cleared and the fields reset in every case.
        if (_sessionId != null)
        {
            using (EntityHelper en = EntityHelper.Create())
            {
                en.UpdateDirect(new SessionEntity
                {
                    State = eSessionState.LoggedOut,
                    DateModified = DateTime.Now
                }, SessionFields.Id == _sessionId);
            }

            CmsEvents.SessionDestroy(_sessionId.Value);
        }
        RequestContext.SessionCookie<CmsSessionCookieModel>(null);
        Clear();
    }

    public static CmsEntitySession CreateNew(CmsRequestContext requestContext) => requestContext.GetService<CmsEntitySession>();

    public static CmsEntitySession CreateNew(IServiceProvider serviceProvider) => serviceProvider.GetService<CmsEntitySession>()!;

    public static ISessionContainer Current(CmsRequestContext requestContext) => Current(requestContext, true);

    /// <summary>
    /// With allowUpdateSession false, a still-valid session is not touched, so the request does not
    /// push its DateModified forward and extend its life.
    /// </summary>
    public static ISessionContainer Current(CmsRequestContext requestContext, bool allowUpdateSession)
    {
        using EntityHelper entityHelper = EntityHelper.Create();
        CmsEntitySession? session = null;
        
        var set = requestContext.Settings();
        var cookie = requestContext.SessionCookie<CmsSessionCookieModel>();
        // The cookie needs both Id and Random, and the request needs a domain; otherwise an empty
        // session is returned.
        if (cookie.HasValue() && requestContext.Domain != null)
        {
            SessionEntity? sessionEntity = entityHelper.FetchEntity<SessionEntity>(SessionFields.Id == cookie.Id & SessionFields.FkDomain == requestContext.Domain.Id);

            // The row must belong to this domain and its random must equal the cookie's; a
            // mismatch returns an empty session without clearing the cookie.
            if (sessionEntity != null
                && sessionEntity.IsExisting
                && sessionEntity.Random == cookie.Random
                && sessionEntity.State != null)
            {
                switch (sessionEntity.State)
                {
                    case eSessionState.Active:
                        session = ValidateSessionEntity(requestContext, entityHelper, set, cookie, sessionEntity);
                        if(session != null)
                        {
                            var culture = session.DetectCulture(requestContext, sessionEntity);
                            if(culture != null)
                            {
                                requestContext.SetCulture(culture);
                            }
                        }

                        // ValidateSessionEntity may set State to Expired or Invalid, which dirties
                        // the entity, so that change is saved even when updates are not allowed.
                        if (sessionEntity.IsDirty || allowUpdateSession)
                        {
                            sessionEntity.DateModified = DateTime.Now;
                            sessionEntity.Save(entityHelper);
                        }
                        break;

                    case eSessionState.Expired:
                        // Returns an object without a session id but flagged Expired, and records
                        // a restore activity naming the old row and its account.
                        session = CreateNew(requestContext);
                        session.Status = eSessionState.Expired;

                        if (set.SessionRemoveCookieOnExpire == true)
                        {
                            requestContext.SessionCookie<CmsSessionCookieModel>(null);
                        }

                        // Saved without the request context, whose session is still being loaded,
                        // so its id and random can serve as the restore key (sre).
                        requestContext.Storage(new SessionExpiredRestoreActivity
                        {
                            fkSession = sessionEntity.Id,
                            fkSessionAccount = sessionEntity.FkAccount,
                            Random = requestContext.Random().Int32(999999)
                        }).Save(entityHelper, null, null);
                        break;

                    // LoggedOut, Invalid and any other state drop the cookie and end with an empty
                    // session.
                    default:
                        requestContext.SessionCookie<CmsSessionCookieModel>(null);
                        break;
                }
            }
        }

        // Every path that built nothing, such as a missing cookie or a failed random check, ends
        // here with an empty session.
        session ??= CreateNew(requestContext);

        return session;
    }

    /// <summary>
    /// Decides the fate of an Active row. An account session idle past the timeout expires, and an
    /// inactive account invalidates it. Otherwise the cookie, id, flags, account and culture are
    /// copied onto a new session object.
    /// </summary>
    public static CmsEntitySession? ValidateSessionEntity(
        CmsRequestContext requestContext,
        EntityHelper entityHelper,
        CommonSettingsHelper settings,
        CmsSessionCookieModel sessionCookie,
        SessionEntity sessionEntity)
    {
        CmsEntitySession session;

        // The domain's persistent timeout is scaled by OneDayInSeconds, e.g. 2 gives twice that
        // many seconds. When it is null the product is null, and the settings timeout and then the
        // default apply.
        int timeoutInSeconds = requestContext.Domain.CookiePersistentTimeout * SessionCookieIdentifierAttribute.OneDayInSeconds ?? (settings.SessionTimeout ?? CommonSettingsHelper.DefaultSessionTimeout);

        // Only sessions with an account expire here; anonymous sessions stay active however long
        // they are idle, as in ExpireSessions of CmsSessionProvider.
        if (sessionEntity.FkAccount != null
            && sessionEntity.DateModified < DateTime.Now.AddSeconds(-1 * timeoutInSeconds))
        {
            session = CreateNew(requestContext);
            session.Status = eSessionState.Expired;
            sessionEntity.State = eSessionState.Expired;

            requestContext.SessionCookie<CmsSessionCookieModel>(null);

            requestContext.Storage(new SessionExpiredRestoreActivity
            {
                fkSession = sessionEntity.Id,
                fkSessionAccount = sessionEntity.FkAccount,
                Random = requestContext.Random().Int32(999999)
            }).Save(entityHelper, null, null);
        }
        else
        {
            iAccountModel? account = null;

            if (sessionEntity.FkAccount != null)
            {
                // If no account comes back for the stored id, the session is still restored, only
                // without an account.
                account = requestContext.GetService<Account.CmsAccountHelper>().GetActiveAccountById(entityHelper, requestContext.Domain, sessionEntity.FkAccount.Value);
            }

            if (account != null && account.IsActive != true)
            {
                sessionEntity.State = eSessionState.Invalid;
                session = CreateNew(requestContext);
                session.Status = eSessionState.Invalid;
            }
            else
            {
                session = CreateNew(requestContext);
                session.SessionCookie = sessionCookie;
                session.SessionId = sessionEntity.Id;
                session.Status = eSessionState.Active;
                session.ChangePasswordRequired = sessionEntity.ChangePassword ?? false;
                session.Account = account;
                session.FkSessionCulture = sessionEntity.FkCulture;
            }
        }

        return session;
    }

    public virtual System.Globalization.CultureInfo? DetectCulture(CmsRequestContext requestContext, SessionEntity? sessionEntity)
    {
        // Returns the CultureInfo for the row's stored culture, or null when the row, its culture
        // id, the cache entry or its language code is missing.
        var set = requestContext.Settings();

        if (sessionEntity?.FkCulture != null)
        {
            CultureEntity? cultureEntity = requestContext.CultureCache().FirstOrDefault(c => c.Id == sessionEntity.FkCulture);
            if (cultureEntity?.LanguageCode != null)
            {
                return CultureHelper.GetCultureInfo(cultureEntity.LanguageCode.Value);
            }
        }

        return null;
    }
}
