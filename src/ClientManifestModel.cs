/*
 * Holds the members of a web app manifest, with snake_case property names that match the
 * manifest's JSON keys, so default serialization writes them unchanged.
 */
using System.Collections.Generic;

namespace QuaraNo.Cms
{
    public class ClientManifestModel
    {
        public string name { get; set; }

        public string short_name { get; set; }

        public List<ClientManifestIconModel> icons { get; set; }

        public string start_url { get; set; }

        public string display { get; set; }

        public string background_color { get; set; }

        public string theme_color { get; set; }
    }
}
