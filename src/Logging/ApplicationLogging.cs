using Microsoft.Extensions.Logging;
using QuaraNo.Cms.Entities;
using QuaraNo.Common.Threading;
using QuaraNo.Orm;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Logging
{
    /// <summary>
    /// Logging
    /// </summary>
    public class ApplicationLogging
    {
        /// <summary>
        /// default logger
        /// </summary>
        public readonly Microsoft.Extensions.Logging.ILogger Logger;

        /// <summary>
        /// Locking object
        /// </summary>
        public ILock<LogCategoryEntity, int> LogCategoryEntityLock;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="logger">The logger.</param>
        /// <param name="logCategoryEntityLock">The log category entity lock.</param>
        public ApplicationLogging(Microsoft.Extensions.Logging.ILogger<ApplicationLogging> logger, ILock<LogCategoryEntity, int> logCategoryEntityLock) {
            Logger = logger;
            LogCategoryEntityLock = logCategoryEntityLock;
        }

        /// <summary>
        /// Gets log category by category name.
        /// </summary>
        /// <param name="entityHelper">The entity helper.</param>
        /// <param name="category">The category.</param>
        /// <returns>LogCategory</returns>
        public virtual LogCategoryEntity GetLogCategory(EntityHelper entityHelper, string category) {
            // Stays null when the trimmed category is empty, so the log entry is then saved
            // without a category.
            LogCategoryEntity categoryEntity = null;
            if (!string.IsNullOrEmpty(category = category.Slim())){
                // Cut to the column length before the lookup, so the lookup compares against the
                // same text that would be stored.
                category = category.Max(LogCategoryFields.Category);
                categoryEntity = entityHelper.FetchEntity<LogCategoryEntity>(LogCategoryFields.Category==category);
                // Fast path without the lock; only a missing category pays for locking.
                if (!categoryEntity.Exists())
                {
                    // The lock is keyed by the category's hash, so two threads creating the same
                    // name are serialized. Different names with equal hashes only wait on each
                    // other.
                    LogCategoryEntityLock.DefaultWaitForLock(category.GetHashCode(), (cancellation) =>
                    {
                        // Fetched again inside the lock because another thread may have created
                        // the row between the first check and taking the lock.
                        categoryEntity = entityHelper.FetchEntity<LogCategoryEntity>(LogCategoryFields.Category == category);
                        if (categoryEntity == null)
                        {
                            // One timestamp for both dates, so a new row has equal created and
                            // modified times.
                            DateTime date = DateTime.Now;
                            categoryEntity = new LogCategoryEntity()
                            {
                                Category = category.Max(LogCategoryFields.Category),
                                DateCreated = date,
                                DateModified = date
                            };
                            categoryEntity.Save(entityHelper);
                        }
                    });
                }
            }
            return categoryEntity;
        }

        /// <summary>
        /// Logs the specified category.
        /// </summary>
        /// <param name="category">The category.</param>
        /// <param name="msg">The MSG.</param>
        /// <returns>bool</returns>
        public virtual bool Log(string category, string msg) {
            return Log(category, msg, null);
        }

        /// <summary>
        /// Logs the specified entity helper.
        /// </summary>
        /// <param name="entityHelper">The entity helper.</param>
        /// <param name="category">The category.</param>
        /// <param name="msg">The MSG.</param>
        /// <returns>bool</returns>
        public virtual bool Log(EntityHelper entityHelper, string category, string msg)
        {
            return Log(entityHelper, category, msg, null);
        }

        /// <summary>
        /// Logs the specified category.
        /// </summary>
        /// <param name="category">The category.</param>
        /// <param name="ex">The ex.</param>
        /// <returns>bool</returns>
        public virtual bool Log(string category, Exception ex) {
            // A null category falls back to "Exception". The message and stack trace are joined by
            // a newline, and the entry is always logged at Error level.
            return Log(category??"Exception", string.Format("{0}\n{1}", ex.Message, ex.StackTrace), ApplicationLoggingLevel.Error);
        }

        /// <summary>
        /// Level for messages
        /// </summary>
        public const ApplicationLoggingLevel LevelMessage = ApplicationLoggingLevel.Message;

        /// <summary>
        /// Level for warnings
        /// </summary>
        public const ApplicationLoggingLevel LevelWarning = ApplicationLoggingLevel.Warning;

        /// <summary>
        /// Level for errors
        /// </summary>
        public const ApplicationLoggingLevel LevelError = ApplicationLoggingLevel.Error;

        /// <summary>
        /// Logs the specified category.
        /// </summary>
        /// <param name="category">The category.</param>
        /// <param name="msg">The msg.</param>
        /// <param name="level">The level.</param>
        /// <returns>bool</returns>
        public virtual bool Log(string category, string msg, ApplicationLoggingLevel? level) {
            // Each call opens its own EntityHelper and disposes it afterwards. A null level
            // becomes Message.
            using (EntityHelper entityHelper = EntityHelper.Create()) {
                return Log(entityHelper, category, msg, level ?? LevelMessage);
            }
        }

        /// <summary>
        /// Logs the specified category.
        /// </summary>
        /// <param name="requestContext">The request context.</param>
        /// <param name="category">The category.</param>
        /// <param name="msg">The msg.</param>
        /// <returns>bool</returns>
        public virtual bool Log(CmsRequestContext requestContext, string category, string msg) {
            // The request-context overloads default to Warning, unlike the plain overloads, which
            // default to Message.
            return Log(requestContext, category, msg, LevelWarning);
        }

        /// <summary>
        /// Logs the specified category.
        /// </summary>
        /// <param name="requestContext">The request context.</param>
        /// <param name="category">The category.</param>
        /// <param name="msg">The msg.</param>
        /// <param name="level">The level.</param>
        /// <returns>bool</returns>
        public virtual bool Log(CmsRequestContext requestContext, string category, string msg, ApplicationLoggingLevel? level) {
            using (EntityHelper entityHelper = EntityHelper.Create()) {
                return Log(entityHelper, requestContext, category, msg, level);
            }
        }

        /// <summary>
        /// Saves the specified log entry.
        /// </summary>
        /// <param name="newLogEntity">The new log entity.</param>
        public delegate void BeforeSaveDelegate(LogEntity newLogEntity);

        /// <summary>
        /// Runs when a new LogEntity is being saved
        /// </summary>
        public BeforeSaveDelegate OnBeforeSave;

        /// <summary>
        /// Logs the specified category.
        /// </summary>
        /// <param name="entityHelper">The entity helper.</param>
        /// <param name="category">The category.</param>
        /// <param name="msg">The msg.</param>
        /// <param name="level">The level.</param>
        /// <returns>bool</returns>
        public virtual bool Log(EntityHelper entityHelper, string category, string msg, ApplicationLoggingLevel? level)
        {
            // A null request context means no session, account or request references are set.
            return Log(entityHelper, null, category, msg, level);
        }

        /// <summary>
        /// Logs the specified entity helper.
        /// </summary>
        /// <param name="entityHelper">The entity helper.</param>
        /// <param name="requestContext">The request context.</param>
        /// <param name="category">The category.</param>
        /// <param name="msg">The msg.</param>
        /// <param name="level">The level.</param>
        /// <returns>bool</returns>
        public virtual bool Log(EntityHelper entityHelper, CmsRequestContext requestContext, string category, string msg, ApplicationLoggingLevel? level) {
            bool result = false;
            // A null or empty message saves nothing.
            if (!string.IsNullOrEmpty(msg)) {
                try {
                    LogEntity newLogMsg = new LogEntity()
                    { 
                        FkCategory = GetLogCategory(entityHelper, category)?.Id,
                        DateCreated = DateTime.Now,
                        Message = msg.Max(LogFields.Message),
                        Level = level
                    };
                    if (requestContext != null) {
                        // The session is linked only when the context has one; otherwise the
                        // reference stays null.
                        newLogMsg.FkSession = requestContext.HasSession() ? requestContext.Session.SessionId : default(uint?);
                        newLogMsg.FkAccount = requestContext.Account?.Id;
                        newLogMsg.FkRequest = requestContext.GetService<CmsRequestLogger>()?.GetReferenceId();
                    }

                    // The hook runs after every field is filled, so it sees, and may change, the
                    // final entry before the save.
                    OnBeforeSave?.Invoke(newLogMsg);
                    ProviderResult saveResult = entityHelper.Save(newLogMsg);
                    result = saveResult.OK;
                    // A failed save goes to the framework logger and is not thrown to the caller.
                    if (!saveResult.OK) {
                        Logger?.LogError("Failed to log message: {ProviderResultError}\\nMessage: {Msg}", saveResult.Error, msg);
                    }
                }
                catch (Exception e) {
                    // Any exception is caught here, so logging never breaks the calling code.
                    Logger?.LogError(e, e.Message);
                }
            }
            return result;
        }
        
        /// <summary>
        /// Cleanups logs.
        /// </summary>
        /// <param name="requestContext">The request context.</param>
        public virtual void CleanupLogs(CmsRequestContext requestContext) {
            // Zero or a negative number of days turns cleanup off.
            int days = requestContext.MaintenanceSettings().DaysCleanupLogs;
            if (days <= 0) {
                return;
            }
            using (EntityHelper entityHelper = EntityHelper.Create()) {
                // The bulk delete can cover many rows, so the longest timeout is used.
                entityHelper.CommandTimeout = QueryCommandTimeout.Enormous;
                Query deleteLogs = new Query()
                    .SetTable(LogFields.Table)
                    .AddCondition(LogFields.DateCreated < DateTime.Now.AddDays(-1 * days));
                entityHelper.DeleteEntities<LogEntity>(deleteLogs);
            }
        }
    }

}
