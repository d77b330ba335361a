namespace QuaraNo.Cms;

/// <summary>
/// Marks a type whose public static writable properties are filled from the container at start-up.
/// </summary>
public interface ICmsServiceInstance
{
}
