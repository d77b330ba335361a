namespace QuaraNo.Cms;

/// <summary>
/// Marks a service type that is created at start-up instead of on first use.
/// </summary>
public interface ICmsInstantiateOnStartup
{
}
