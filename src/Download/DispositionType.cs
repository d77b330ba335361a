namespace QuaraNo.Cms.Download
{
    /// <summary>
    /// Lower-case names, so they can be used as they are for the Content-Disposition header value.
    /// </summary>
    public enum DispositionType
    {
        /// <summary>
        /// Dialog box as popup, and save file local
        /// </summary>
        attachment,
        /// <summary>
        /// Open page in window
        /// </summary>
        inline
    }
}
