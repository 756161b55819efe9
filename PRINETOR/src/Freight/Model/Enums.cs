/*
 * Defines the kinds of attachment, with Display names on four members for readable labels, and a
 * ticket type with one member.
 */
using System.ComponentModel.DataAnnotations;

namespace PRINETOR.Freight.Model
{
    public enum AttachmentTypeEnum
    {
        /// <summary>
        /// As zero, UNKNOWN is the default value of any unset AttachmentTypeEnum.
        /// </summary>
        UNKNOWN=0,
        [Display(Name = "Commercial Invoice")]
        COMMERICAL_INVOICE = 1,
        LABEL = 2,
        [Display(Name = "TNT Consignment Note")]
        TNT_CONSIGNMENT_NOTE = 3,
        [Display(Name = "Dangerous Goods")]
        DANGEROUS_GOODS = 4,
        [Display(Name = "Customer Invoice")]
        CUSTOMER_INVOICE = 5

    }

    public enum ConsigmentItemTicketType
    {
        /// <summary>
        /// As zero, this is also the default value of any unset field of this type.
        /// </summary>
        SaturdayDelivery=0
    }

}
