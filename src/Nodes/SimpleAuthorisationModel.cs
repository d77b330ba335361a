/*
 * Plain holder of an authorisation's id, text and domain key.
 */
namespace QuaraNo.Cms.Nodes
{
    public class SimpleAuthorisationModel
    {
        public uint? Id { get; set; }

        public string Authorisation { get; set; }

        public uint? FkDomain { get; set; }
    }
}
