/*
 * Parses a plain-text version file of key:value lines into branch, commit and version strings. It
 * returns null when the file is absent or when none of its lines carries one of those keys.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using QuaraNo.Common;

namespace QuaraNo.Cms.Common
{
    public class CmsApplicationInfoVersion
    {
        public enum VersionKeys
        {
            version,
            commit,
            branch,
            unknown
        }
        public string Version { get; set; }
        public string Commit { get; set; }
        public string Branch { get; set; }
        public static CmsApplicationInfoVersion Read(FileInfo versionFile)
        {
            CmsApplicationInfoVersion info = null;

            if (versionFile == null || !versionFile.Exists)
            {
                return null;
            }

            // The key is one or more letters, matched case-insensitively, and the value is
            // everything after the first colon, untrimmed. So "branch:release:2" yields
            // "release:2", and "version: 1.4" yields " 1.4".
            var regEx = "^([a-z]+):(.*)$";

            Regex re = new Regex(regEx, RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);

            var lines = File.ReadLines(versionFile.FullName);
            foreach (var line in lines)
            {
                if (string.IsNullOrEmpty(line.Slim()))
                {
                    continue;
                }
                var match = re.Match(line);
                if (match?.Success != true)
                {
                    continue;
                }
                var key = match.Groups[1].Value;
                var value = match.Groups[2].Value;

                var eKey = ConvertValue.To<VersionKeys>(key);

                switch (eKey)
                {
                    // The object is created only on the first recognized key, and a key repeated
                    // later in the file overwrites the earlier value.
                    case VersionKeys.branch:
                        (info ?? (info = new CmsApplicationInfoVersion())).Branch = value;
                        break;
                    case VersionKeys.commit:
                        (info ?? (info = new CmsApplicationInfoVersion())).Commit = value;
                        break;
                    case VersionKeys.version:
                        (info ?? (info = new CmsApplicationInfoVersion())).Version = value;
                        break;
                }

            }

            return info;
        }
    }
}
