using System;

namespace QuaraNo.Cms.Instance;

/// <summary>
/// The running server instance: a Guid for this run, its host name and its startup time.
/// </summary>
public interface ICmsInstance
{
	Guid Current {  get; }
	uint? Id { get; }
    string Hostname { get; }
    DateTime Startup { get; }
    /// <summary> relation to last mutation processed</summary> 
    uint? FkMutationStartup { get; }
    void ResetInstance();
}
