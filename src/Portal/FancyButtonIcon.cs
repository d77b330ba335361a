/*
 * Maps each named icon choice to an icon string through a CmsIconClass attribute on the member,
 * and ICmsPortalNodeAttribute exposes one of these as a node's Icon. Every member has an explicit
 * integer, running from 0 to 137, so a number keeps its meaning only while its member keeps that
 * number. Many members carry the same string, and LockOpen and Unlock share the value itself. Some
 * numbers in the range are never assigned, and None is the only member without an attribute.
 */
namespace QuaraNo.Cms.Portal;
/// <summary>
/// Members are given explicit numbers, so inserting or reordering lines leaves existing values
/// unchanged; only editing a number changes which member an integer converts to.
/// </summary>
public enum FancyButtonIcon
{
    /// <summary>
    /// None is the default value 0 and carries no CmsIconClass attribute, so any code reading that
    /// attribute must allow for finding none.
    /// </summary>
    None = 0,
    /// <summary>
    /// Ok, Save and Update all carry icon-ok; they are distinct enum values that give the same
    /// string.
    /// </summary>
    [CmsIconClass("icon-ok")]
    Ok = 1,

    /// <summary>
    /// Cancel, Close and Delete share icon-cancel, while Trash further down carries icon-trash
    /// instead.
    /// </summary>
    [CmsIconClass("icon-cancel")]
    Cancel = 2,

    [CmsIconClass("icon-cancel")]
    Close = 3,

    /// <summary>
    /// Back and ArrowLeft both carry icon-left-open.
    /// </summary>
    [CmsIconClass("icon-left-open")]
    Back = 4,

    /// <summary>
    /// Next, ArrowRight and Default all carry icon-right-open.
    /// </summary>
    [CmsIconClass("icon-right-open")]
    Next = 5,

    [CmsIconClass("icon-ok")]
    Save = 6,

    /// <summary>
    /// New and Plus share icon-plus.
    /// </summary>
    [CmsIconClass("icon-plus")]
    New = 7,

    [CmsIconClass("icon-plus")]
    Plus = 8,

    [CmsIconClass("icon-minus")]
    Minus = 9,

    [CmsIconClass("icon-user")]
    User = 10,

    [CmsIconClass("icon-star-empty")]
    StarEmpty = 11,

    /// <summary>
    /// Empty and Directory share icon-folder-empty.
    /// </summary>
    [CmsIconClass("icon-folder-empty")]
    Empty = 12,

    [CmsIconClass("icon-menu")]
    Menu = 13,

    [CmsIconClass("icon-cancel")]
    Delete = 14,

    [CmsIconClass("icon-upload-cloud")]
    Upload = 15,
    
    [CmsIconClass("icon-download-cloud")]
    Download = 16,

    [CmsIconClass("icon-right-open")]
    ArrowRight = 17,

    [CmsIconClass("icon-mail-alt")]
    Mail = 18,

    [CmsIconClass("icon-th-list")]
    List = 19,

    [CmsIconClass("icon-link")]
    Link = 20,

    /// <summary>
    /// Doc, Document and File all carry icon-doc.
    /// </summary>
    [CmsIconClass("icon-doc")]
    Doc = 21,

    [CmsIconClass("icon-cog")]
    Cog = 22,

    [CmsIconClass("icon-cog-alt")]
    CogAlg = 23,

    [CmsIconClass("icon-off")]
    Off = 24,

    [CmsIconClass("icon-home")]
    Home = 25,

    [CmsIconClass("icon-share")]
    Share = 26,

    [CmsIconClass("icon-location")]
    Location = 27,

    [CmsIconClass("icon-puzzle")]
    Puzzle = 28,

    [CmsIconClass("icon-eye")]
    Eye = 29,

    [CmsIconClass("icon-rss")]
    Rss = 30,

    [CmsIconClass("icon-sliders")]
    Sliders = 31,

    [CmsIconClass("icon-tag")]
    Tag = 32,

    [CmsIconClass("icon-fork")]
    Fork = 33,

    [CmsIconClass("icon-trash")]
    Trash = 34,

    [CmsIconClass("icon-bookmark")]
    Bookmark = 35,

    [CmsIconClass("icon-direction")]
    Direction = 36,

    [CmsIconClass("icon-doc")]
    Document = 37,

    [CmsIconClass("icon-search")]
    Search = 38,

    [CmsIconClass("icon-pencil")]
    Edit = 39,

    [CmsIconClass("icon-ok")]
    Update = 40,

    [CmsIconClass("icon-right-dir")]
    RightDir = 41,

    [CmsIconClass("icon-clipboard")]
    Copy = 42,

    [CmsIconClass("icon-down-dir")]
    DownDir = 43,

    [CmsIconClass("icon-folder-empty")]
    Directory = 44,

    [CmsIconClass("icon-doc")]
    File = 45,

    /// <summary>
    /// Security and Lock share icon-lock.
    /// </summary>
    [CmsIconClass("icon-lock")]
    Security = 46,

    [CmsIconClass("icon-lock")]
    Lock = 47,

    /// <summary>
    /// LockOpen and Unlock are both the value 48, so equality cannot tell them apart and converting
    /// 48 back to a name yields only one of the two.
    /// </summary>
    [CmsIconClass("icon-lock-open")]
    LockOpen = 48,

    [CmsIconClass("icon-lock-open")]
    Unlock = 48,

    [CmsIconClass("icon-recycle")]
    Recycle = 49,

    /// <summary>
    /// Reload and Refresh keep separate values, 50 and 51, while sharing icon-ccw.
    /// </summary>
    [CmsIconClass("icon-ccw")]
    Reload = 50,

    [CmsIconClass("icon-ccw")]
    Refresh = 51,

    [CmsIconClass("icon-phone")]
    Phone = 52,

    [CmsIconClass("icon-help")]
    Help = 53,

    [CmsIconClass("icon-bell-alt")]
    Notification = 54,

    [CmsIconClass("icon-chat")]
    Chat = 55,

    [CmsIconClass("icon-cube")]
    NodeProfile = 56,

    [CmsIconClass("icon-link-ext")]
    NodeReference = 57,

    [CmsIconClass("icon-star")]
    Star = 58,

    [CmsIconClass("icon-right-open")]
    Default = 59,

    [CmsIconClass("icon-send")]
    Send = 60,

    [CmsIconClass("icon-left-open")]
    ArrowLeft = 61,

    [CmsIconClass("icon-users")]
    Users = 62,

    [CmsIconClass("icon-filter")]
    Filter = 63,

    /// <summary>
    /// Pencil takes 65, leaving 64 unassigned; Edit also carries icon-pencil. Casting 64 to this
    /// type still works, but Enum.IsDefined reports false for it.
    /// </summary>
    [CmsIconClass("icon-pencil")]
    Pencil = 65,

    [CmsIconClass("icon-user-plus")]
    UserPlus = 66,

    [CmsIconClass("icon-th")]
    Th = 67,

    [CmsIconClass("icon-help-circled")]
    HelpCircled = 68,

    [CmsIconClass("icon-info-circled")]
    InfoCircled = 69,
    
    [CmsIconClass("icon-attach")]
    Attach = 70,

    [CmsIconClass("icon-eye-off")]
    EyeOff = 71,

    [CmsIconClass("icon-tags")]
    Tags = 72,

    [CmsIconClass("icon-quote-right")]
    QuoteRight = 73,

    /// <summary>
    /// Clock takes 75, so 74 is unassigned.
    /// </summary>
    [CmsIconClass("icon-clock")]
    Clock = 75,
    
    [CmsIconClass("icon-block")]
    Block = 76,

    [CmsIconClass("icon-resize-full")]
    ResizeFull = 77,

    [CmsIconClass("icon-move")]
    Move = 78,

    [CmsIconClass("icon-down-open")]
    DownOpen = 79,

    [CmsIconClass("icon-up-open")]
    UpOpen = 80,

    [CmsIconClass("icon-sort-alt-up")]
    SortAltUp = 81,

    [CmsIconClass("icon-sort-alt-down")]
    SortAltDown = 82,

    [CmsIconClass("icon-sort-name-up")]
    SortNameUp = 83,

    [CmsIconClass("icon-sort-name-down")]
    SortNameDown = 84,

    [CmsIconClass("icon-sort-number-up")]
    SortNumberUp = 85,

    [CmsIconClass("icon-sort-number-down")]
    SortNumberDown = 86,

    [CmsIconClass("icon-facebook")]
    Facebook = 87,

    [CmsIconClass("icon-gplus-1")]
    Gplus1 = 88,

    /// <summary>
    /// Calendar takes 90, leaving 89 unassigned; Calendar1 carries its own icon-calendar-1 string.
    /// </summary>
    [CmsIconClass("icon-calendar")]
    Calendar = 90,

    [CmsIconClass("icon-calendar-1")]
    Calendar1 = 91,

    [CmsIconClass("icon-linkedin-1")]
    LinkedIn = 92,

    [CmsIconClass("icon-windows")]
    Windows = 93,

    [CmsIconClass("icon-docs")]
    Docs = 94,

    [CmsIconClass("icon-scissors")]
    Scissors = 95,

    [CmsIconClass("icon-paste")]
    Paste = 96,

    [CmsIconClass("icon-record")]
    Record = 97,

    [CmsIconClass("icon-pause-1")]
    Pause = 98,

    [CmsIconClass("icon-stop-1")]
    Stop = 99,

    [CmsIconClass("icon-play-1")]
    Play = 100,

    [CmsIconClass("icon-unlink")]
    Unlink = 101,

    [CmsIconClass("icon-cw")]
    Cw = 102,

    [CmsIconClass("icon-bold")]
    Bold = 103,

    [CmsIconClass("icon-italic")]
    Italic = 104,

    [CmsIconClass("icon-underline")]
    Underline = 105,

    [CmsIconClass("icon-strike")]
    Strike = 106,

    [CmsIconClass("icon-align-left")]
    AlignLeft = 107,

    [CmsIconClass("icon-align-right")]
    AlignRight = 108,

    [CmsIconClass("icon-align-center")]
    AlignCenter = 109,

    [CmsIconClass("icon-align-justify")]
    AlignJustify = 110,

    [CmsIconClass("icon-indent-left")]
    IndentLeft = 111,

    [CmsIconClass("icon-indent-right")]
    IndentRight = 112,

    [CmsIconClass("icon-list-bullet")]
    ListBullet = 113,

    [CmsIconClass("icon-list-numbered")]
    ListNumbered = 114,

    [CmsIconClass("icon-superscript")]
    Superscript = 115,

    [CmsIconClass("icon-subscript")]
    Subscript = 116,

    /// <summary>
    /// Paragraph takes 118, leaving 117 unassigned.
    /// </summary>
    [CmsIconClass("icon-paragraph")]
    Paragraph = 118,

    [CmsIconClass("icon-ellipsis-vert")]
    EllipsisVert = 119,

    /// <summary>
    /// The six progress members are consecutive from 120 to 125 and step by 20 in their names, e.g.
    /// Progress40 is 120 + 40 / 20 = 122, a relation that holds only while they stay consecutive.
    /// </summary>
    [CmsIconClass("icon-progress-0")]
    Progress0 = 120,

    [CmsIconClass("icon-progress-20")]
    Progress20 = 121,

    [CmsIconClass("icon-progress-40")]
    Progress40 = 122,

    [CmsIconClass("icon-progress-60")]
    Progress60 = 123,

    [CmsIconClass("icon-progress-80")]
    Progress80 = 124,

    [CmsIconClass("icon-progress-100")]
    Progress100 = 125,

    [CmsIconClass("icon-up-dir")]
    UpDir = 126,

    [CmsIconClass("icon-left-dir")]
    LeftDir = 127,

    [CmsIconClass("icon-print")]
    Print = 128,

    [CmsIconClass("icon-bullhorn")]
    Bullhorn = 129,

    [CmsIconClass("icon-dot")]
    Dot = 130,

    [CmsIconClass("icon-to-end")]
    ToEnd = 131,

    [CmsIconClass("icon-to-start")]
    ToStart = 132,

    [CmsIconClass("icon-fast-forward")]
    FastForward = 133,

    [CmsIconClass("icon-fast-backward")]
    FastBackward = 134,

    [CmsIconClass("icon-thumbs-up-alt")]
    ThumbsUp = 135,

    [CmsIconClass("icon-thumbs-down-alt")]
    ThumbsDown = 136,

    /// <summary>
    /// Dashboard holds the highest value, 137; a new member needs a number not yet used, since
    /// reusing one creates an alias as with 48.
    /// </summary>
    [CmsIconClass("icon-gauge")]
    Dashboard = 137,
}
