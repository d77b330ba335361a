namespace QuaraNo.Cms;

/// <summary>
/// Marks a framework service (the scheduler, maintenance, media helper).
/// </summary>
public interface ICmsService
{
}
