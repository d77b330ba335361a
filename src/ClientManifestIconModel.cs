namespace QuaraNo.Cms
{
    /// <summary>
    /// One icon of the web app manifest.
    /// </summary>
    public class ClientManifestIconModel
    {
        public string src { get; set; }

        public string sizes { get; set; }

        public string type { get; set; }
    }
}
