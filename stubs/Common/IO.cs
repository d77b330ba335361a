// Stands in for the missing QuaraNo.Common library: path helpers, temp files and OS detection.
namespace QuaraNo.Common.IO;

public static class PathHelpers
{
    /// <summary>Joins the parts (later parts are always below the earlier ones, even with a leading "/"), unifies separators and resolves "." and "..".</summary>
    public static string Normalize(params string[] parts)
    {
        var list = (parts ?? []).Where(p => !string.IsNullOrEmpty(p)).Select(p => p.Replace('\\', '/')).ToList();
        if (list.Count == 0)
            return null;
        var joined = list[0].TrimEnd('/') + string.Concat(list.Skip(1).Select(p => "/" + p.Trim('/')));
        if (joined.Length == 0)
            joined = "/";
        return Path.GetFullPath(joined.Replace('/', Path.DirectorySeparatorChar));
    }

    /// <summary>True when the directory exists; a missing directory is created first. False when that fails.</summary>
    public static bool DirectoryExists(string path)
    {
        if (string.IsNullOrEmpty(path))
            return false;
        try
        {
            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);
            return Directory.Exists(path);
        }
        catch (Exception) { return false; }
    }

    public static FileInfo FileInfo(params string[] parts) => new(Normalize(parts));

    /// <summary>A new unique absolute file name in the temp directory, with the given extension (with or without dot).</summary>
    public static string GetTempFileName(string extension = null)
    {
        extension = string.IsNullOrEmpty(extension) ? "tmp" : extension.TrimStart('.');
        return Path.Combine(GetTempPath(), $"{Guid.NewGuid():N}.{extension}");
    }

    public static string GetTempPath() => Path.GetTempPath();

}

public static class PathStringExtensions
{
    public static string Normalize(this string basePath, params string[] parts) => PathHelpers.Normalize([basePath, .. parts ?? []]);

    /// <summary>As PathHelpers.DirectoryExists: creates the directory when missing.</summary>
    public static bool DirectoryExists(this string path) => PathHelpers.DirectoryExists(path);
}

public class IOHelper
{
    public virtual string NormalizePath(params string[] parts) => PathHelpers.Normalize(parts);

    public virtual bool DirectoryExists(string path) => PathHelpers.DirectoryExists(path);

    /// <summary>A random file name keeping the original's extension (lower case).</summary>
    public virtual string CreateTempFilename(string originalFilename)
    {
        var extension = Path.GetExtension(originalFilename ?? "").ToLowerInvariant();
        return Guid.NewGuid().ToString("N") + extension;
    }
}

public static class OS
{
    public enum RunningOS { Unknown, Windows, Linux, LinuxDocker, Apple }

    public static RunningOS Current { get; } = Detect();

    static RunningOS Detect()
    {
        if (OperatingSystem.IsWindows()) return RunningOS.Windows;
        if (OperatingSystem.IsMacOS() || OperatingSystem.IsIOS()) return RunningOS.Apple;
        if (OperatingSystem.IsLinux())
            return string.Equals(Environment.GetEnvironmentVariable("DOTNET_RUNNING_IN_CONTAINER"), "true", StringComparison.OrdinalIgnoreCase) || File.Exists("/.dockerenv")
                ? RunningOS.LinuxDocker : RunningOS.Linux;
        return RunningOS.Unknown;
    }
}
