/*
 * Client-side scripts a page can request. Values are implicit except where they are pinned, so
 * inserting a member shifts the numbers after it.
 */
using System;

namespace QuaraNo.Cms;

public enum eClientScript
{
    Manual=0,
    DateTimePicker,AutoloadMore,AutoLoadMoreForm,AutoComplete,
    FileUpload,
    Unicode,
    [Obsolete ("Replace with sortable.js")]
    JQuerySortable,
    Lightbox,Fancybox,FancyboxThumbs,FancyboxMousewheel,FancyboxSwipe,
    /// <summary>
    /// jQBrowser is marked obsolete as an error, so any use of it fails to compile.
    /// </summary>
    Validation,MouseWheel,Placeholder,App,Json,[Obsolete("Don't use jqbrowser anymore",true)]jQBrowser,jQuery,Form,Template,AutoCompleteWithPlaceholder,
    GoogleMaps,
    Overlay,SweetAlert,
    /// <summary>
    /// Pinned at 29 after SweetAlert at 25, leaving 26 to 28 unused; ItemList follows as 30.
    /// </summary>
    [Obsolete("Using moment.js is deprecated. Please use dayjs")]
    Moment=29,
    ItemList,
    UploadBar,
    UploadElement,
    CheckboxDropdownlist,
    Tree,
    /// <summary>
    /// Pinned at 36 after Tree at 34, leaving 35 unused.
    /// </summary>
    PhotoSwipe=36,
    AppGoogleMaps,
    Marked,
    ImgArea,
    Colorpicker,
    InstantDrowDownList,
    Clipboard,
    /// <summary>
    /// Pinned at 44 after Clipboard at 42, leaving 43 unused.
    /// </summary>
    ResponsiveSlides=44,
    Requires,
    FormTabs,   
    AppOpenStreetMaps,
    ScrollHandles,
    Popper,
    Signals,
    LitePicker,
    QRCode,  
    Dayjs,
    SortableJS
}
