/*
 * Copies an uploaded form file into a new temporary file in 1024-byte chunks and returns its
 * FileInfo.
 */
using Microsoft.AspNetCore.Http;
using System.IO;
using QuaraNo.Common.IO;

namespace QuaraNo.Cms
{
    public static class IFormFileExtensions
    {
        public static FileInfo SaveAsTempFile(this IFormFile uploadedFile)
        {
            var tempFile = new FileInfo(PathHelpers.GetTempFileName());

            var buffer = new byte[1024];
            int c;
            using (var inputStream = new BinaryReader(uploadedFile.OpenReadStream()))
            {
                using  (var outputStream = new BinaryWriter(File.Create(tempFile.FullName)))
                {
                    while ((c = inputStream.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        outputStream.Write(buffer, 0, c);
                    }
                }
            }
            // FileInfo caches file state from before the copy, so Refresh makes Length and Exists
            // reflect the written file.
            tempFile.Refresh();
            return tempFile;
        }
    }
}
