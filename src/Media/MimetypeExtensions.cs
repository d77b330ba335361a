/*
 * Looks up the file type for a mimetype value through the MimetypeDetectionHelper registered in
 * the given services. A null mimetype makes .Value throw InvalidOperationException.
 */
using System;
using Microsoft.Extensions.DependencyInjection;
using QuaraNo.Common.Mimetypes;

namespace QuaraNo.Cms.Media;

public static class MimetypeExtensions
{
    public static FileType GetMimetype(
        this eMimeType? mimetype, IServiceProvider services)
    {
        return services
            .GetService<QuaraNo.Common.Mimetypes.MimetypeDetectionHelper>()
            .FindMimetypeItem(mimetype!.Value);
    }
}
