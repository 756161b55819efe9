/*
 * Holds one named field value for a carrier at a site, as plain settable properties.
 */
namespace PRINETOR.Freight.Model
{
    public class CarrierManifestCodeExtension
    {

        public int Id { get; set; }
        public int SiteId { get; set; }
        public int CarrierId { get; set; }

        public string FieldName { get; set; }
        public string Value { get; set; }


    }
}
