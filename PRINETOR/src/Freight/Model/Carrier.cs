/*
 * Holds one freight carrier's configuration: identity, links to a root carrier and owner account,
 * manifest, label and consignment settings, and lists of sub-carriers and service types. Each
 * setting kept as an int Id has a paired enum property that casts the int both ways, so the int is
 * the stored value and the enum is only a view of it. The cast does no range check, so an id with
 * no matching member reads as an unnamed enum value. IsRootCarrier and HasTrackPaks are worked out
 * from other fields on each read and are never stored.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using PRINETOR.Freight.Model.Carriers;

namespace PRINETOR.Freight.Model
{
    public class Carrier
    {
        #region enums

        /// <summary>
        /// Values run from 1 to 24 with 11 skipped, so a CarrierGroupTypeId of 11 casts to an
        /// unnamed value.
        /// </summary>
        [Serializable]
        public enum CarrierGroupTypeEnum
        {
            AusPost = 1,
            BulletFreight = 2,
            CourierPost = 3,
            FedEx = 4,
            Foodstuffs = 5,
            Freightways = 6, 
            GenericBulk = 7, 
            GenericCourier = 8, 
            Mainstream = 9, 
            PBCouriers = 10,
            PBTransport = 12, 
            UrgentCouriers = 13,
            LeadLogistics = 14,
            FirstGlobal = 15,
            NZPost = 16,
            Couriers_Please = 17,
            TNTExpress = 18,
            Yodel = 19,
            Usps = 20,
            Toll_Group = 21,
            Quantium = 22,
            OmniParcel = 23,
            KerryLogistics = 24
        }

        /// <summary>
        /// Members share many names with CarrierGroupTypeEnum, but the numbers differ after 5. For
        /// example, UrgentCouriers is 13 here in the group enum and 15 in this one, so an id from
        /// one enum cannot be cast to the other.
        /// </summary>
        [Serializable]
        public enum CarrierTypeEnum
        {
            AusPost = 1, 
            BulletFreight = 2, 
            CourierPost = 3, 
            FedEx = 4, 
            Foodstuffs = 5, 
            CastleParcel = 6,
            GenericBulk = 7, 
            GenericCourier = 8, 
            Mainstream = 9,
            /// <summary>
            /// Naming an [Obsolete] member in code gives a build warning, but stored ids 10 and 12
            /// still cast to these members.
            /// </summary>
            [Obsolete] PBCourier = 10,
            PBCourierXml = 11,
            [Obsolete] PBTransport = 12,
            PostHaste = 13,
            NZCouriers = 14, 
            UrgentCouriers = 15,
            LeadLogistics = 16,
            PBTransportXml = 17,
            PELDERIX_FreightForward = 18,
            AFNZ = 19,
            FirstGlobal = 20,
            NZPost = 21,
            NOWCouriers = 22,
            NZCouriersFreightForward = 23,
            TNTExpress = 24,
            PostHasteFreightForward = 25,
            Yodel = 26,
            Usps = 27,
            Toll = 28,
            Urgent_Trucks = 29,
            Quantium = 30,
            OmniParcel_API = 31,
            PELDERIX_FreightForward_Omni = 32,
            NZCouriersFreightForwardV2 = 33,
            KerryLogistics = 34
        }

        /// <summary>
        /// The numbering has gaps at 4, 10 and 12 to 15, so ids in those gaps read as unnamed
        /// values.
        /// </summary>
        [Serializable]
        public enum ConsignmentTypeEnum
        {
            AusPost = 1, 
            BulletFreight = 2, 
            CourierPost = 3,
            Foodstuffs = 5, 
            Freightways = 6, 
            GenericBulk = 7, 
            GenericCourier = 8, 
            Mainstream = 9,
            PBCourierXml = 11,
            LeadLogistics = 16,
            PBTransportXml = 17,
            TollConnect = 18,
            NZPostEasyTrack = 19,
            CouriersPlease = 20,
            TNTExpress = 21,
            Yodel = 22,
            Usps = 23,
            Toll_IPEC = 24,
            FirstGlobal = 25,
            AusPost_BPA = 26,
            Quantium = 27,
            Omni_Parcel_Api = 28,
            NZ_Post_Rest = 29,
            AustPostV2 = 30
        }

        /// <summary>
        /// No member has the value 7.
        /// </summary>
        [Serializable]
        public enum LabelFormatTypeEnum
        {
            GenericCourier = 1, 
            GenericBulk = 2, 
            AusPost = 3, 
            CourierPost = 4, 
            FedEx = 5, 
            Freightways = 6, 
            PBTransport = 8, 
            TollGlobalParcelsExpress = 9, 
            GenericAddressLabel = 10,
            UrgentCouriers = 11, 
            NZPostEasyTrack = 12,
            TollGlobalParcelsExpressSS = 13,
            GenericNoBarcode = 14,
            CN22 = 15,
            PBT2D = 16,
            Omni_CouriersPlease = 17,
            Omni_AusPost = 18,
            Omni_AusPost_BPA = 19,
            Omni_AusPost_PBTCouriers = 20,
            TNTExpress = 21,
            Omni_Freightways = 22,
            Yodel = 23,
            Usps = 24,
            NZC_ROW_Post = 25,
            Toll_IPEC = 26,
            Omni_Toll_IPEC = 27,
            Omni_AustPost_BPA_2D = 28,
            Quantium = 29,
            Omni_Parcel_Api_Download = 30,
            AustPostV2 = 31
        }

        /// <summary>
        /// Values are not in declaration order, because PBCourierXmlV2 is 27 and
        /// Urgent_Trucks_Email_Notification is 29 ahead of Yodel at 28. Only the numbers matter
        /// when casting, and 15, 19 and 20 have no member.
        /// </summary>
        [Serializable]
        public enum ManifestTypeEnum
        {
            AusPost_FG = 1, 
            BulletFreight = 2, 
            CourierPost = 3,
            Foodstuffs = 5, 
            Freightways = 6, 
            GenericBulk = 7, 
            GenericCourier = 8, 
            Mainstream = 9,
            /// <summary>
            /// The message goes with the build warning shown wherever PBCourier is named. The
            /// member still exists, so stored value 10 still casts to it.
            /// </summary>
            [Obsolete("PBCourier is no longer support")]
            PBCourier = 10,
            PBCourierXml = 11,
            PBCourierXmlV2 = 27,
            PBTransport = 12,
            PBTransportXml = 13,
            FirstGlobalConsolidator = 14,
            LeadLogistics=16,
            TollConnect=17,
            CouriersPlease=18,
            Omni_Import_Auspost_eParcel = 21,
            Omni_Import_Auspost_Untracked = 22,
            Omni_Import_Couriers_Please = 23,
            Internal_No_Output = 24,
            Omni_Import_PBT_Couriers = 25,
            Australia_Post_eParcel = 26,
            Urgent_Trucks_Email_Notification = 29,
            Yodel = 28,
            Usps = 30,
            Toll_IPEC = 31,
            Quantium = 32,
            NZC_RestOfWorld_Post = 33,
            Omni_Parcel_Api = 34
        }

        /// <summary>
        /// No member has the value 3.
        /// </summary>
        [Serializable]
        public enum ManifestPrintTypeEnum
        {
            GenericCourier = 1, 
            GenericBulk = 2, 
            PBT_Transport = 4,
            PBT_Couriers = 5,
            GenericInternational = 6
        }

        /// <summary>
        /// OPEN is 0, which is the default of an int, so a Carrier whose RatingDisplayGroupTypeId
        /// was never set reads as OPEN.
        /// </summary>
        [Serializable]
        public enum RatingDisplayGroupTypeEnum
        {
            OPEN = 0, // Just what is saved in db, get by numerical value
            LEAST_COST_ROUTING = 1
        }

        /// <summary>
        /// No member is 0, so a new Carrier's ServiceType reads as the unnamed value 0 until
        /// ServiceTypeId is set.
        /// </summary>
        public enum ServiceTypeEnum
        {
            DomesticCourier = 1,
            PointToPoint = 2,
            DomesticBulk = 3,
            InternationalCourier = 4,
            InternationalBulk = 5,
            DomesticCourierFreightForward = 6,
            DomesticBulkFreightForward = 7
        }
        /// <summary>
        /// EMAIL_AND_FTP is 3, the sum of EMAIL and FTP, but the enum has no [Flags], so only 3 has
        /// a name and any other combined value prints as digits.
        /// </summary>
        [Serializable]
        public enum ManifestOutputTypeEnum
        {
            NONE = 0,
            EMAIL = 1,
            FTP = 2,
            EMAIL_AND_FTP = 3,
        }

        /// <summary>
        /// NONE is 0, so a Carrier whose trigger id was never set reads as NONE.
        /// </summary>
        [Serializable]
        public enum TrackingEmailTriggerTypeEnum
        {
            NONE = 0,
            PICKUP_SCAN = 1,
            MANIFEST = 2
        }
#endregion

        /// <summary>
        /// SubCarriers and ServiceTypes start as empty lists rather than null, so they can be added
        /// to at once. CarrierFieldMappings is not set here and stays null until assigned.
        /// </summary>
        public Carrier()
        {
            SubCarriers = new List<Carrier>();
            ServiceTypes = new List<CarrierDeliveryType>();
        }

        public int CarrierId { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// IsRootCarrier compares this value with CarrierId.
        /// </summary>
        public int RootCarrierId { get; set; }

        [DisplayName("Master Root Carrier")]
        public string RootCarrierName { get; set; }
        public decimal VFC { get; set; }

        [DisplayName("Status")]
        public bool IsActive { get; set; }
        public string LabelHeader { get; set; }

        public int ServiceTypeId { get; set; }
        /// <summary>
        /// The enum view is a plain cast. ServiceTypeId 3 reads as DomesticBulk, and ServiceTypeId
        /// 9 reads as (ServiceTypeEnum)9 with no error.
        /// </summary>
        public ServiceTypeEnum ServiceType { get { return (ServiceTypeEnum)ServiceTypeId; } set { ServiceTypeId = (int)value; } }
        public int ConsignmentTypeId { get; set; }
        public ConsignmentTypeEnum ConsignmentType { get { return (ConsignmentTypeEnum)ConsignmentTypeId; } set { ConsignmentTypeId = (int)value; } }
        public int ManifestTypeId { get; set; }
        public ManifestTypeEnum ManifestType { get { return (ManifestTypeEnum)ManifestTypeId; } set { ManifestTypeId = (int)value; } }
        public int CarrierTypeId { get; set; }
        public CarrierTypeEnum CarrierType { get { return (CarrierTypeEnum)CarrierTypeId; } set { CarrierTypeId = (int)value; } }
        public int ManifestPrintTypeId { get; set; }
        public ManifestPrintTypeEnum ManifestPrintType { get { return (ManifestPrintTypeEnum)ManifestPrintTypeId; } set { ManifestPrintTypeId = (int)value; } }
        public int CarrierGroupTypeId { get; set; }
        public CarrierGroupTypeEnum CarrierGroupType { get { return (CarrierGroupTypeEnum)CarrierGroupTypeId; } set { CarrierGroupTypeId = (int)value; } }
        public int LabelFormatTypeId { get; set; }
        public LabelFormatTypeEnum LabelFormatType { get { return (LabelFormatTypeEnum)LabelFormatTypeId; } set { LabelFormatTypeId = (int)value; } }
        public int CarrierSortationListId { get; set; }
        public int ConsignmentLength { get; set; }
        public int ManifestLength { get; set; }
        public string ManifestFileExtension { get; set; }
        public string XeroPurchaseCode { get; set; }
        public string XeroSaleCode { get; set; }
        public bool AutomatedPickups { get; set; }
        public string LogoPath { get; set; }
        public string PickupPhoneNumber { get; set; }
        public bool AutomatedManifesting { get; set; }
        public bool ShowOnManifestList { get; set; }

        // loaded from other data
        public List<Carrier> SubCarriers { get; set; }
        /// <summary>
        /// Filled by the constructor with an empty list. Setting it to null undoes that.
        /// </summary>
        public List<CarrierDeliveryType> ServiceTypes { get; set; }
        public string Description { get; set; }

        /// <summary>
        /// StringLength limits only run when data-annotation validation runs. Assigning a longer
        /// string directly is not checked.
        /// </summary>
        [DisplayName("Customer Facing Display Name")]
        [StringLength(50)]
        public string DisplayName { get; set; }

        public string TrackingUrl { get; set; }
        public string CardLeftEmail_CS { get; set; }
        public string ManifestEmailName { get; set; }

        [DisplayName("Attr1")]
        [StringLength(100)]
        public string Attr1 { get; set; }

        [DisplayName("Codes Site")]
        [StringLength(100)]
        public string Codes_Site { get; set; }

        [DisplayName("Codes Code1")]
        [StringLength(100)]
        public string Codes_Code1 { get; set; }

        [DisplayName("Codes Code2")]
        [StringLength(100)]
        public string Codes_Code2 { get; set; }

        /// <summary>
        /// Unlike SubCarriers and ServiceTypes, this list has no initial value, so it reads null on
        /// a new Carrier.
        /// </summary>
        public List<CarrierFieldMapping> CarrierFieldMappings { get; set; }
        public string Codes_Code3 { get; set; }

        public string TinyLogoPath { get; set; }

        public bool AutomatedPickups_Connotes { get; set; }

        public string HubName { get; set; }

        public int CarrierHubId { get; set; }

        public int OwnerAccountId { get; set; }
        /// <summary>
        /// Returns true for every ServiceType except DomesticBulk, including unnamed values. For
        /// example, ServiceTypeId 3 gives false, while 5 (InternationalBulk) and 0 (unset) both
        /// give true.
        /// </summary>
        public bool HasTrackPaks { get { return ServiceType != ServiceTypeEnum.DomesticBulk; } }
        public string OwnerAccountName { get; set; }
        public string NameWithCompany { get; set; }
        public DateTime CreatedAt { get; set; }
        public string UpdatedBy { get; set; }
        public DateTime UpdatedAt { get; set; }
        public bool IsCurrentAccount { get; set; }
        public string SequenceSource { get; set; }
        /// <summary>
        /// Nullable, so "no master site" is null and stays distinct from site id 0.
        /// </summary>
        public int? MasterSequencingSiteId { get; set; }

        /// <summary>
        /// A new Carrier has CarrierId and RootCarrierId both at 0, so it reads as a root carrier
        /// until the ids are loaded.
        /// </summary>
        public bool IsRootCarrier { get { return CarrierId == RootCarrierId; } }

        /// <summary>
        /// The 10-character limit applies only under data-annotation validation, in the same way as
        /// DisplayName.
        /// </summary>
        [StringLength(10)]
        public string ShortName { get; set; }
        public int ManifestSequenceLength { get; set; }
        public bool IsPostalService { get; set; }

        /// <summary>
        /// Stored value behind RatingDisplayGroupType. Its default of 0 maps to OPEN.
        /// </summary>
        public int RatingDisplayGroupTypeId { get; set; }
        [DisplayName("Raing Display Group")]
        public RatingDisplayGroupTypeEnum RatingDisplayGroupType { get { return (RatingDisplayGroupTypeEnum)RatingDisplayGroupTypeId; } set { RatingDisplayGroupTypeId = (int)value; } }

        /// <summary>
        /// Stored value behind ManifestOutputType. Its default of 0 maps to NONE, and 3 means both
        /// email and FTP as a single member.
        /// </summary>
        public int ManifestOutputTypeId { get; set; }
        [DisplayName("Manifest Output Channel")]
        public ManifestOutputTypeEnum ManifestOutputType { get { return (ManifestOutputTypeEnum)ManifestOutputTypeId; } set { ManifestOutputTypeId = (int)value; } }

        /// <summary>
        /// Stored value behind TrackingEmailTriggerType. Its default of 0 maps to NONE.
        /// </summary>
        public int TrackingEmailTriggerTypeId { get; set; }
        [DisplayName("Tracking Email Trigger")]
        public TrackingEmailTriggerTypeEnum TrackingEmailTriggerType { get { return (TrackingEmailTriggerTypeEnum)TrackingEmailTriggerTypeId; } set { TrackingEmailTriggerTypeId = (int)value; } }

        public int PrimaryOwnerAccountId { get; set; }

        [DisplayName("Insurance Avaliable")]
        public bool InsuranceAvailable { get; set; }

        [DisplayName("Field 4 (Site)")]
        [StringLength(100)]
        public string Codes_Code4 { get; set; }

        /// <summary>
        /// Nothing here keeps ShippingPortId and ShippingPortCode in step. Each is set on its own.
        /// </summary>
        public int? ShippingPortId { get; set; }
        public string ShippingPortCode { get; set; }


    }
}
