/*
 * Describes one delivery service offered by a carrier, linked by CarrierId, with a priority, flags
 * and a signature rule. The signature rule is stored as an int and viewed through
 * SignatureReqServiceEnum.
 */
namespace PRINETOR.Freight.Model
{
    public class CarrierDeliveryType
    {
        #region enums

        public enum SignatureReqServiceEnum
        {
            /// <summary>
            /// Both is 0, so an unset SignatureReqServiceId reads as Both.
            /// </summary>
            Both = 0, // Just what is saved in db, get by numerical value
            Yes = 1,
            No = 2
        }
        #endregion

        public int CarrierDeliveryTypeId { get; set; }
        public int CarrierId { get; set; }
        public string DeliveryType { get; set; }

        public override string ToString()
        {
            // For example, Id 5, CarrierId 2 and DeliveryType "Overnight" give
            // "CarrierDeliveryTypeId='5', CarrierId='2', Type='Overnight'". A null type prints as
            // empty quotes.
            return string.Format("CarrierDeliveryTypeId='{0}', CarrierId='{1}', Type='{2}'", CarrierDeliveryTypeId, CarrierId,
                                    DeliveryType);
        }

        public int Priority { get; set; }
        public int SignatureReqServiceId { get; set; }
        public SignatureReqServiceEnum SignatureReqService { get { return (SignatureReqServiceEnum)SignatureReqServiceId; } set { SignatureReqServiceId = (int)value; } }

        public bool NoDeliveryMilestoneMsg { get; set; }
        public bool IsDocumentOnlyService { get; set; }
    }
}
