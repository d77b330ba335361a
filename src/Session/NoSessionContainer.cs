/*
 * A null-object session container for requests that have no session. Every setter, culture change,
 * account attach and destroy call does nothing, and the queries report no session and no account.
 * The ids, account and status are null, so callers can use it without null checks.
 */
using System.Globalization;
using QuaraNo.Cms.Common;
using QuaraNo.Orm.Entities;

namespace QuaraNo.Cms.Session;

/// <summary>
/// Class to handle missing Session
/// </summary>
public class NoSessionContainer : ISessionContainer
{
    /// <summary>
    /// Nothing to clear, simple stub
    /// </summary>
    public void Clear()
    {
    }

    public virtual CultureInfo? CurrentCulture => null;

    public bool HasSession()
    {
        return false;
    }

    public bool HasAccount()
    {
        return false;
    }

    public void SetSession()
    {
    }

    public void UpdateSessionEntity()
    {
    }

    public void AttachAccount(iAccountModel account)
    {
    }

    public void DetachAccount()
    {
    }

    public void Destroy()
    {
    }

    public void SetChangePasswordRequired(bool value)
    {
    }

    public void SetCulture(AvailableCultures culture)
    {
    }

    public void SetCulture(CultureInfo culture)
    {
    }

    public void SetCulture(AvailableCultures culture, bool updateSession)
    {
    }

    public void SetCulture(CultureInfo culture, bool updateSession)
    {
    }

    public uint? SessionId => null;

    public uint? FkSessionCulture => null;

    /// <summary>
    /// Culture still reports NL while CurrentCulture is null, so code reading Culture always gets a
    /// concrete value.
    /// </summary>
    public AvailableCultures Culture => AvailableCultures.NL;

    public iAccountModel? Account => null;

    public eSessionState? Status => null;

    public bool ChangePasswordRequired => false;
}
