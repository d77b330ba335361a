using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using QuaraNo.Cms.Activities;
using QuaraNo.Cms.Entities;
using QuaraNo.Orm;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Session;

[ActivityLabel("SessionExpiredRestore")]
public class SessionExpiredRestoreActivity : ActivityBase<SessionExpiredRestoreActivity>
{
    /// <summary>
    /// Id of the previous session not the newer session
    /// </summary>
    public virtual uint fkSession { get; set; }

    /// <summary>
    /// Random value to validate the restore key
    /// </summary>
    public virtual int Random { get; set; }

    /// <summary>
    /// Timestamp of restore if not restored this will be empty
    /// </summary>
    public virtual DateTime? Restored { get; set; }

    /// <summary>
    /// Remember to what account it was asigned
    /// </summary>
    public virtual uint? fkSessionAccount { get; set; }

    /// <summary>
    /// Get SessionExpiredRestoreActivity from key model
    /// </summary>
    /// <param name="keyModel"></param>
    /// <returns></returns>
    public static SessionExpiredRestoreActivity Fetch(SessionExpiredRestoreKeyModel keyModel)
    {
        // Throws NullReferenceException when either key field is missing, because the two-argument
        // Fetch requires both values.
        return Fetch(keyModel.I, keyModel.R);
    }

    /// <summary>
    /// Fetch SessionExpiredRestoreActivity from Database, note no exception is thrown when not found so you need to do the validation
    /// </summary>
    /// <param name="id"></param>
    /// <param name="random"></param>
    /// <returns>SessionExpiredRestoreActivity or null when not found</returns>
    public static SessionExpiredRestoreActivity? Fetch(uint? id, int? random)
    {
        // Both values are required; a missing id or random throws instead of returning null.
        if (!id.HasValue)
        {
            throw new NullReferenceException();
        }

        if (!random.HasValue)
        {
            throw new NullReferenceException();
        }

        using (EntityHelper helper = EntityHelper.Create())
        {
            ActivityStreamEntity? activityModel = helper.FetchEntity<ActivityStreamEntity>(ActivityStreamFields.Id == id);

            if (activityModel != null
                && activityModel.IsExisting
                && !string.IsNullOrEmpty(activityModel.ObjData)
            )
            {
                // The activity state is stored as JSON in ObjData, and the random value must match
                // the key model before the row is accepted.
                SessionExpiredRestoreActivity? obj = JsonConvert.DeserializeObject<SessionExpiredRestoreActivity>(activityModel.ObjData);

                if (obj != null
                    && obj.Random == random
                )
                {
                    // Binds the entity so that a later Save updates this row instead of inserting
                    // a new one.
                    obj.SetEntity(activityModel);
                    return obj;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Restores the sign-in only once: Restored must be unset, Progress must be 0 and the stored
    /// account must match the validated account. Any failure sets Progress to -1, so the key cannot
    /// be used again.
    /// </summary>
    public virtual bool ValidateExpireWithPreviousAndRestoreToSession(CmsRequestContext requestContext, SignInExpiredModel model)
    {
        bool restored = false;

        if (this.fkSession != 0
            && Restored == null
            && this.Progress == 0
            && this.fkSessionAccount.GetValueOrDefault() != 0)
        {
            using (EntityHelper helper = EntityHelper.Create())
            {
                SessionEntity? sessionEntity = helper.FetchEntity<SessionEntity>(SessionFields.Id == this.fkSession);

                // The current request must already have a session; the account is attached to that
                // new session, not to the expired one.
                if (sessionEntity != null
                    && sessionEntity.Exists()
                    && requestContext.Session != null
                    && requestContext.Session.HasSession()
                    && model.Validation.Account != null
                    && this.fkSessionAccount == model.Validation.Account.Id
                   )
                {
                    this.Restored = DateTime.Now;
                    this.Progress = 100; // 100% restored
                    this.Account = model.Validation.Account;
                    requestContext.Session.AttachAccount(model.Validation.Account);
                    requestContext.Account = model.Validation.Account;

                    restored = true;
                }
            }
        }

        if (!restored)
        {
            // A failed attempt is saved as -1, and the guard above then rejects every later
            // attempt with the same key.
            this.Progress = -1;
        }

        // Saved on both paths so that success or failure is recorded.
        this.Save(requestContext);

        return restored;
    }
}
