namespace QuaraNo.Cms.Common;

/// <summary>
/// The interface to wrap a temporary file reference
/// </summary>
public interface TemporaryFile
{
    /// <summary>
    /// Optional key reference to another object.
    /// Set as null the file is only acceptable
    /// by many consumers (not secure).
    /// </summary>
    string? TempFileKey { get; set; }

    /// <summary>
    /// The client filename (may not always be default)
    /// </summary>
    string? Filename { get; set; }

    /// <summary>
    /// The client mimetype (maybe incorrect)
    /// </summary>
    string? Mimetype { get; set; }

    /// <summary>
    /// The fileinfo of the server filesystem with the temporary file
    /// </summary>
    FileInfo File { get; set; }
}
