/*
 * Serves sessions by delegating to CmsEntitySession.Current and attaches two maintenance jobs to
 * CmsEvents.OnMaintenanceRun at construction. One job marks idle account sessions Expired, and the
 * other deletes session rows left untouched for a set number of days. The provider also counts
 * active sessions and supplies a System account that is looked up or created on first use.
 */
using System;
using QuaraNo.Cms.Account;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Common.Maintenance;
using QuaraNo.Cms.Entities;
using QuaraNo.Orm;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Session;

public class CmsSessionProvider : ISessionProvider
{
    public const string SessionExpireRestoreModelKey = "SessionExpireRestoreModel";

    public readonly CmsEvents CmsEvents;
    public readonly CmsSettingsHelper CmsSettingsHelper;
    public readonly MaintenanceSettings MaintenanceSettings;

    /// <summary>
    /// Runs once per provider instance on first access. It reuses the lowest-id account with System
    /// origin or builds one named "System", then maps it to a model that is always marked active.
    /// </summary>
    protected virtual Lazy<iAccountModel?> LazySystemAccount { get; } = new(() =>
    {
        using var entityHelper = EntityHelper.Create();

        AccountEntity? entity = entityHelper.FetchEntity<AccountEntity>(AccountFields.Origin == eAccountOrigin.System, new OrderByCollection(AccountFields.Id));
        entity ??= new AccountEntity
        {
            Origin = eAccountOrigin.System,
            Name = "System",
            DateCreated = DateTime.Now,
        };

        // Saved only when IsDirty reports unsaved changes, with DateModified stamped first.
        if (entity.IsDirty)
        {
            entity.DateModified = DateTime.Now;
            entityHelper.Save(entity);
        }

        return new CmsAccountModel
        {
            Id = entity.Id,
            Name = entity.Name,
            IsActive = true,
            Origin = entity.Origin,
            DateCreated = entity.DateCreated,
            DateModified = entity.DateModified
        };
    });

    public CmsSessionProvider(CmsEvents cmsEvents, CmsSettingsHelper settings, MaintenanceSettings maintenanceSettings)
    {
        CmsEvents = cmsEvents;
        CmsSettingsHelper = settings;
        MaintenanceSettings = maintenanceSettings;

        RegisterEvents();
    }

    /// <summary>
    /// Each constructed provider adds its own pair of handlers, so both jobs run once per instance
    /// on every maintenance run.
    /// </summary>
    protected virtual void RegisterEvents()
    {
        CmsEvents.OnMaintenanceRun += ExpireSessions;
        CmsEvents.OnMaintenanceRun += CleanupSessions;
    }

    public virtual ISessionContainer Current(CmsRequestContext requestContext) => CmsEntitySession.Current(requestContext);

    public virtual ISessionContainer Current(CmsRequestContext requestContext, bool allowSessionUpdate) => CmsEntitySession.Current(requestContext, allowSessionUpdate);

    public virtual int ActiveSessionCount
    {
        get
        {
            using EntityHelper entityHelper = EntityHelper.Create();
            // Counts Active rows modified within the timeout, e.g. 1200 seconds keeps only rows
            // touched in the last 20 minutes; anonymous sessions are included, unlike in
            // ExpireSessions.
            int sessionTimeout = CmsSettingsHelper.SessionTimeout ?? CommonSettingsHelper.DefaultSessionTimeout;

            return entityHelper.Count<SessionEntity>(SessionFields.State == eSessionState.Active & SessionFields.DateModified > DateTime.Now.AddSeconds(-1 * sessionTimeout));
        }
    }

    public virtual void ExpireSessions(CmsRequestContext requestContext)
    {
        // A timeout of zero or less turns expiry off. Otherwise one bulk update sets Active rows
        // that have an account and a DateModified older than the timeout to Expired, and Current
        // then takes its Expired branch for them.
        int sessionTimeout = requestContext.Settings().SessionTimeout ?? CommonSettingsHelper.DefaultSessionTimeout;
        if(sessionTimeout <= 0)
        {
            return;
        }

        using var entityHelper = EntityHelper.Create();

        var entity = new SessionEntity
        {
            State = eSessionState.Expired
        };

        entityHelper.UpdateDirect(
            entity,
            SessionFields.State == eSessionState.Active
            & SessionFields.FkAccount != null
            & SessionFields.DateModified < DateTime.Now.AddSeconds(-1 * sessionTimeout)
        );
    }

    public virtual void CleanupSessions(CmsRequestContext requestContext)
    {
        // Deletes rows in any state whose DateModified is older than DaysCleanupSessions days,
        // e.g. 30 removes rows untouched for more than 30 days; zero or less turns cleanup off.
        int cleanupTime = MaintenanceSettings.DaysCleanupSessions;
        if(cleanupTime <= 0)
        {
            return;
        }

        using var entityHelper = EntityHelper.Create();

        entityHelper.DeleteEntities<SessionEntity>(
            SessionFields.DateModified < DateTime.Now.AddDays(-1 * cleanupTime)
        );
    }

    /// <summary>
    /// The first read triggers the lookup or insert in LazySystemAccount.
    /// </summary>
    public virtual iAccountModel? SystemAccount => LazySystemAccount.Value;
}
