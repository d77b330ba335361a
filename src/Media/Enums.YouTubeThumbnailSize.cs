/*
 * Lists YouTube thumbnail sizes, from Default (0) to MaxResDefault (4).
 */
namespace QuaraNo.Cms.Media;

/// <summary>
/// See https://nl.wordpress.org/plugins/youtube-thumbnail-grabber/
/// </summary>

public enum YouTubeThumbnailSize
{
    Default = 0,
    HQDefault = 1,
    MQDefault = 2,
    SDDefault = 3,
    MaxResDefault = 4
}
