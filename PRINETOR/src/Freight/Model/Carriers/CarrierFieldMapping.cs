/*
 * Describes one named field for a carrier type, with flags for whether it is required and
 * multi-line, and an optional manifest code extension.
 */
namespace PRINETOR.Freight.Model.Carriers
{
    public class CarrierFieldMapping
    {
        public int Id { get; set; }
        public string FieldName { get; set; }
        public string Description { get; set; }
        public bool Required { get; set; }
        public bool MultiLine { get; set; }
        public int CarrierTypeId { get; set; }
        /// <summary>
        /// Casts to and from CarrierTypeId, so both properties always agree, and an int with no
        /// matching CarrierTypeEnum member still round-trips.
        /// </summary>
        public Carrier.CarrierTypeEnum CarrierType
        {
            get { return (Carrier.CarrierTypeEnum)CarrierTypeId; }
            set { CarrierTypeId = (int)value; }
        }
        public CarrierManifestCodeExtension CarrierManifestCodeExtension { get; set; }
    }
}
