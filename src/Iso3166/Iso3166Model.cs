using System.Runtime.Serialization;
using QuaraNo.Cms.Entities;

namespace QuaraNo.Cms.Iso3166
{
    /// <summary>
    /// Model for countries, cached, so not a <see cref="QuaraNo.Orm.Entities.IEntity"/>.
    /// </summary>
    public class Iso3166Model
    {
        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        /// <value>
        /// The id.
        /// </value>
        [Iso3166Field(Iso3166FieldIndex.Id)]
        public uint? Id { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        [Iso3166Field(Iso3166FieldIndex.NL)]
        public string? Name { get; set; }

        /// <summary>
        /// Gets or sets the CC2.
        /// </summary>
        /// <value>
        /// The CC2.
        /// </value>
        [Iso3166Field(Iso3166FieldIndex.Cc2)]
        public string? CC2 { get; set; }

        /// <summary>
        /// Gets a value indicating whether this <see cref="Iso3166Model"/> is inactive.
        /// </summary>
        /// <value>
        ///   <c>true</c> if inactive; otherwise, <c>false</c>.
        /// </value>
        public bool Inactive
        {
            get
            {
                DateTime now = DateTime.Now;
                // A null DateStart compares false, so a country without a start date counts as
                // inactive.
                if (DateStart < now)
                {
                    if (DateEnd != null)
                    {
                        // An end date at or before now means inactive; a null end date means no
                        // end.
                        return !(DateEnd > now);
                    }
                    return false;
                }
                // Example: with DateStart tomorrow, the country is inactive until then, whatever
                // its end date.
                return true;
            }
        }

        /// <summary>
        /// Gets or sets the date start.
        /// </summary>
        /// <value>
        /// The date start.
        /// </value>
        [Iso3166Field(Iso3166FieldIndex.DateStart)]
        [IgnoreDataMember]
        public DateTime? DateStart { get; set; }

        /// <summary>
        /// Gets or sets the date end.
        /// </summary>
        /// <value>
        /// The date end.
        /// </value>
        [Iso3166Field(Iso3166FieldIndex.DateEnd)]
        [IgnoreDataMember]
        public DateTime? DateEnd { get; set; }
    }
}
