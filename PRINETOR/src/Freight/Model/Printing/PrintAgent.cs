/*
 * Defines the records about print agents: an agent at a site, the printers it exposes, queued
 * print jobs and a summary row per job. Agent and printer classes are data contracts, so
 * DataContractSerializer carries only members marked DataMember. Enum-typed properties store
 * nothing themselves; each casts to and from an integer Id field, and that integer is what gets
 * serialized. PrintQueue reuses PrintAgentPrinter.OrientationEnum, so orientation ids mean the
 * same thing on jobs and printers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace PRINETOR.Freight.Model.Printing
{
    [DataContract]
    public class PrintAgent
    {
        public PrintAgent()
        {
            // CreatedDT has no DataMember, so DataContractSerializer neither sends nor fills it.
            // Deserialization does not run this constructor either.
            CreatedDT = DateTime.Now;
        }

        [DataMember(IsRequired = true)]
        [DisplayName("Id")]
        public int Id { get; set; }

        [DataMember(IsRequired = true)]
        [DisplayName("U Id")]
        [Required]
        public Guid UId { get; set; }

        [DataMember(IsRequired = true)]
        [DisplayName("Site Id")]
        [Required]
        public int SiteId { get; set; }

        [DataMember(IsRequired = true)]
        [DisplayName("Agent Name")]
        [Required]
        [StringLength(50)]
        public string AgentName { get; set; }

        [DisplayName("Created D T")]
        public DateTime CreatedDT { get; set; }

        [DataMember]
        public List<PrintAgentPrinter> Printers { get; set; }

        [DataMember]
        public string SiteName { get; set; }

        [DataMember]
        public string ConnectionId { get; set; }

        [DataMember]
        public DateTime? ConnectedDT { get; set; }

        /// <summary>
        /// Version and ConnectedHost lack DataMember and are left out of data-contract
        /// serialization.
        /// </summary>
        public string Version { get; set; }
        public string ConnectedHost { get; set; }

        [DataMember]
        public int FallBackLoopSecs { get; set; }
        [DataMember]
        public bool AutomaticUpdateEnabled { get; set; }
    }

    [DataContract]
    public class PrintAgentPrinter
    {
        /// <summary>
        /// Sets the defaults Landscape (id 0), PNG and label printer on. DataContractSerializer
        /// skips constructors, so a deserialized printer holds only what the payload gives.
        /// </summary>
        public PrintAgentPrinter()
        {
            Orientation = OrientationEnum.Landscape;
            LabelType = LabelTypeEnum.PNG;
            IsLabelPrinter = true;
        }

        [DataMember(IsRequired = true)]
        [DisplayName("Id")]
        [Required]
        public int Id { get; set; }

        [DataMember(IsRequired = true)]
        [DisplayName("Print Agent Id")]
        [Required]
        public int PrintAgentId { get; set; }

        [DataMember]
        [DisplayName("Name")]
        [StringLength(50)]
        [Required]
        public string Name { get; set; }

        [DataMember(IsRequired = true)]
        [DisplayName("Printer Path")]
        [Required]
        [StringLength(1000)]
        public string PrinterPath { get; set; }

        [DataMember(IsRequired = true)]
        [DisplayName("Label Type Id")]
        [Required]
        public int LabelTypeId { get; set; }

        /// <summary>
        /// A view over LabelTypeId with no storage of its own and no DataMember. An id matching no
        /// enum member casts without error.
        /// </summary>
        public LabelTypeEnum LabelType
        {
            get { return (LabelTypeEnum)LabelTypeId; }
            set { LabelTypeId = (int)value; }
        }

        [DataMember(IsRequired = true)]
        [DisplayName("Is Local Printer")]
        [Required]
        public bool IsLocalPrinter { get; set; }


        public enum OrientationEnum
        {
            Landscape = 0,
            Potrait = 1
        }

        [DataMember]
        public int OrientationId { get; set; }

        /// <summary>
        /// Same pattern as LabelType: OrientationId 0 reads as Landscape and 1 as Potrait, while
        /// any other id casts through without error.
        /// </summary>
        public OrientationEnum Orientation
        {
            get { return (OrientationEnum)OrientationId; }
            set { OrientationId = (int)value; }
        }

        [DataMember]
        public bool Rotate { get; set; }

        [DataMember]
        public string SiteAgentPrinterName { get; set; }
        [DataMember]
        public string AgentPrinterName { get; set; }
        [DataMember]
        public bool IsOnline { get; set; }
        [DataMember]
        public int SiteId { get; set; }
        [DataMember]
        public bool IsLabelPrinter { get; set; }
    }

    public class PrintAgentVersion
    {
        public int Version { get; set; }
        public string SourceZipped { get; set; }
    }

    public class PrintItem
    {
        public int Id { get; set; }
        public bool IsRawDocument { get; set; }
        public string RawDocument { get; set; }
        public byte[] BinaryDocument { get; set; }
        public int PrinterId { get; set; }
    }

    public class PrintQueue
    {
        [DisplayName("Id")]
        [Required]
        public int Id { get; set; }

        [DisplayName("Printer")]
        [Required]
        public int PrinterId { get; set; }

        [DisplayName("Print Agent Id")]
        [Required]
        public int PrintAgentId { get; set; }

        [DisplayName("Consignment Id")]
        public int? ConsignmentId { get; set; }

        /// <summary>
        /// Ids start at 1, so a PrintTypeId left at 0 matches no member.
        /// </summary>
        public enum PrintTypeEnum
        {
            Labels = 1,
            AddressLabel = 2,
            PDF = 3
        }

        [DisplayName("Print Type Id")]
        [Required]
        public int PrintTypeId { get; set; }

        public PrintTypeEnum PrintType
        {
            get { return (PrintTypeEnum)PrintTypeId; }
            set { PrintTypeId = (int)value; }
        }

        [DisplayName("Params")]
        public string Params { get; set; }

        [DisplayName("Created D T")]
        [Required]
        public DateTime CreatedDT { get; set; }

        [DisplayName("Printed D T")]
        public DateTime? PrintedDT { get; set; }
        /// <summary>
        /// Seconds from queueing to printing, truncated toward zero. Example: CreatedDT 10:00:00
        /// and PrintedDT 10:00:07.9 give 7. An unprinted job gives 0, and a PrintedDT earlier than
        /// CreatedDT gives a negative count.
        /// </summary>
        public int PrintSpeedSecs { get {
                if (PrintedDT.HasValue)
                    return (int)PrintedDT.Value.Subtract(CreatedDT).TotalSeconds;
                return 0;
            } }
        public byte[] FileBinary { get; set; }
        public string ConsignmentNumber { get; set; }
        public int CarrierId { get; set; }
        
        public int SiteId { get; set; }
        public int LabelTypeId { get; set; }
        public LabelTypeEnum LabelType
        {
            get { return (LabelTypeEnum)LabelTypeId; }
            set { LabelTypeId = (int)value; }
        }

        public int OrientationId { get; set; }
        /// <summary>
        /// Uses the printer's enum, so this OrientationId carries the same values as
        /// PrintAgentPrinter.OrientationId.
        /// </summary>
        public PrintAgentPrinter.OrientationEnum Orientation
        {
            get { return (PrintAgentPrinter.OrientationEnum)OrientationId; }
            set { OrientationId = (int)value; }
        }
        public bool Rotate { get; set; }
        public string AgentPrinterName { get; set; }

        public string Consignee { get; set; }
        public int CarrierTypeId { get; set; }
        public int AccessCount { get; set; }
        public string CreatedBy { get; set; }
    }

    public class PrintQueueSummary
    {
        public int Id { get; set; }
        public string Consignee { get; set; }
        public string Connote { get; set; }
        public string SuburbState { get; set; }
        public int Parts { get; set; }
        public DateTime QueuedDT { get; set; }
        public string QueuedBy { get; set; }
        public string AgentName { get; set; }
        public string PrinterName { get; set; }
        public DateTime? PrintedDT { get; set; }
    }
}
