namespace QuaraNo.Cms.Account;

/// <summary>
/// Marks an account model whose domains and authorizations are loaded only when asked for.
/// </summary>
public interface ILazyLoadingAuthorization
{
}
