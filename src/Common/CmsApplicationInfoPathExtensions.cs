using System;

namespace QuaraNo.Cms.Common
{
    public static class CmsApplicationInfoPathExtensions
    {
        /// <summary>
        /// Retrieves the path for the Private Cache Path.
        /// </summary>
        /// <param name="application">The CmsApplication to expand.</param>
        /// <param name="key">A unique and valid folder name relative to the Private Cache Path.</param>
        /// <returns>A full path relative to the Private Cache Path.</returns>
        /// <exception cref="Exception">Occurs when the key is null or empty, also occurs when the folder failed to build.</exception>
        public static string GetPrivateCachePath(this CmsApplicationInfo application, string key)
        {
            // The key is joined under PrivateStoragePath as a folder name. The folder is expected
            // to be created on demand, and a failure to create it throws.
            if (string.IsNullOrEmpty(key))
            {
                throw new System.Exception("Private cache path key is empty");
            }

            var cachePath = QuaraNo.Common.IO.PathHelpers.Normalize(application.PrivateStoragePath, key);

            if (!QuaraNo.Common.IO.PathHelpers.DirectoryExists(cachePath))
            {
                throw new System.Exception("Can't create private cache path with key " + key);
            }
            return cachePath;
        }
    }

}
