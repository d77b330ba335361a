/*
 * Describes a site: optional creation time, version text and its URL entries.
 */
using System;
using System.Collections.Generic;

namespace QuaraNo.Cms.EndPoints
{
    public class SiteDescriptionModel
    {
        public DateTime? Created { get; set; }

        public string Version { get; set; }

        public List<SiteDescriptionUrlModel> Urls { get; set; }
    }
}
