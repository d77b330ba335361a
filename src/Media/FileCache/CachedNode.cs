/*
 * An exception with a fixed message for a cached node that cannot be found, and a plain record of
 * one file cache entry: its numeric id, full path, optional mimetype and optional creation time.
 */
using System;
using QuaraNo.Common.Mimetypes;

namespace QuaraNo.Cms.Media.FileCache
{
    public class CachedNodeDoesntExistException : Exception
    {
        public CachedNodeDoesntExistException() : base("Cached node doesn't exist")
        {
        }
    }


    public class CachedNode
    {
        public int Id { get; set; }
        public string? Fullpath { get; set; }
        public eMimeType? Mimetype { get; set; }
        public DateTime? Created { get; set; }
    }
}
