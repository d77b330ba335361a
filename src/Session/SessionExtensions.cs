using System;
using System.Linq;
using Newtonsoft.Json;
using QuaraNo.Cms.Common;
using QuaraNo.Cms.Entities;
using QuaraNo.Common;
using QuaraNo.Common.Extensions;
using QuaraNo.Orm;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Session;

public static class SessionExtensions
{
    /// <summary>
    /// Each push inserts a new row and never updates an old one; Pull reads back the newest row for
    /// the key.
    /// </summary>
    public static void Push(this ISessionContainer session, string key, string value)
    {
        if (session == null || !session.HasSession())
        {
            throw new MissingSessionException();
        }

        using (EntityHelper helper = EntityHelper.Create())
        {
            helper.Save(new SessionValuesEntity()
                        {
                            FkSession = session.SessionId.Value
                            , Key = key
                            , Value = value
                            , DateCreated = DateTime.Now
                            , DateModified = DateTime.Now
                        }
                       );
        }
    }

    /// <summary>
    /// An empty key throws NullReferenceException, and a missing session throws
    /// MissingSessionException.
    /// </summary>
    public static string Pull(this ISessionContainer session, string key)
    {
        if (string.IsNullOrEmpty(key))
        {
            throw new NullReferenceException();
        }
        
        if (session == null || !session.HasSession())
        {
            throw new MissingSessionException();
        }

        using (EntityHelper helper = EntityHelper.Create())
        {
            return Pull(session, helper, key);
        }
    }

    public static string? Pull(this ISessionContainer session, EntityHelper entityHelper, string key)
    {
        if (string.IsNullOrEmpty(key))
        {
            throw new NullReferenceException();
        }

        if (session == null || !session.HasSession())
        {
            throw new MissingSessionException();
        }

        // Orders by DateModified descending so the newest push for the key wins; returns null when
        // the key was never pushed.
        return entityHelper.FetchListSingleField<string>(SessionValuesFields.Value
                                                         , SessionValuesFields.FkSession == session.SessionId
                                                         & SessionValuesFields.Key == key
                                                         , new OrderByCollection(SessionValuesFields.DateModified, OrderByDirection.Desc)
                                                        )
                           .FirstOrDefault();
    }

    /// <summary>
    /// Pull a value from SessionValues
    ///
    /// Warning version is not optimised to be called multiple times!
    /// </summary>
    /// <param name="session"></param>
    /// <param name="key"></param>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    public static T? Pull<T>(this ISessionContainer session, string key)
    {
        // A null session or SessionId 0 returns default instead of throwing, unlike the untyped
        // Pull.
        if (session == null || session.SessionId == 0)
        {
            return default;
        }

        return ConvertValue.To<T>(session.Pull(key));
    }

    /// <summary>
    ///  Push a object to Session Values table
    ///  Warning version is not optimised to be called multiple times!
    /// </summary>
    /// <param name="session"></param>
    /// <param name="key"></param>
    /// <param name="value"></param>
    /// <typeparam name="T"></typeparam>
    public static void PushObject<T>(this ISessionContainer session, string key, T value)
    {
        // Serialized with Newtonsoft, so PullObject must deserialize with the same library.
        session.Push(key, JsonConvert.SerializeObject(value));
    }

    /// <summary>
    /// Pull object from Session VAlues
    /// Warning version is not optimised to be called multiple times!
    /// </summary>
    /// <param name="session"></param>
    /// <param name="objectType"></param>
    /// <param name="key"></param>
    /// <returns></returns>
    public static object PullObject(this ISessionContainer session, Type objectType, string key)
    {
        // A key that was never pushed gives a null string, so null is returned.
        string? value = session.Pull(key);
        return value == null ? null : JsonConvert.DeserializeObject(value, objectType);
    }

    /// <summary>
    /// Pull typed object from Session Values
    /// </summary>
    /// <param name="session"></param>
    /// <param name="key"></param>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    public static T? PullObject<T>(this ISessionContainer session, string key)
    {
        string? value = session.Pull(key);
        return value == null ? default : JsonConvert.DeserializeObject<T>(value);
    }
}
