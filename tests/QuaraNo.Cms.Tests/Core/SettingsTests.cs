/*
 * Checks that settings are read from the "cms" configuration section and that the application info
 * gives the Development profile, the storage paths and a version read from a version file.
 */
using QuaraNo.Cms.Common;
using Xunit;

namespace QuaraNo.Cms.Tests.Core;

[Collection("Site")]
public class SettingsTests(TestSite site)
{
    // J3: the settings helpers read the cms section; the application facts give paths and version
    [Fact]
    public void SettingsComeFromTheCmsSectionAndApplicationInfoFromTheContentRoot()
    {
        var settings = new CmsSettingsHelper(new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string>
            { ["cms:admin_email"] = "admin@test.local", ["cms:password_minimum_characters"] = "12", ["admin_email"] = "wrong" }).Build());
        Assert.Equal("admin@test.local", settings.AdminEmailAddress);
        Assert.Equal(12, settings.PasswordMinimumNrCharacters);

        var info = site.Services.GetRequiredService<CmsApplicationInfo>();
        Assert.Equal(CmsApplicationProfile.Development, info.ApplicationProfile);
        // The trailing slash is trimmed so the comparison does not depend on how the path ends.
        Assert.Equal(Path.Combine(site.Root, "cachePrivate"), info.PrivateStoragePath.TrimEnd('/'));
        Assert.True(Directory.Exists(info.TemporaryUploadFilePath));
        File.WriteAllText(Path.Combine(site.Root, "version.txt"), "version:1.2.3\ncommit:abcdef0123\n");
        Assert.Equal("1.2.3", CmsApplicationInfoVersion.Read(new FileInfo(Path.Combine(site.Root, "version.txt"))).Version);
    }
}
