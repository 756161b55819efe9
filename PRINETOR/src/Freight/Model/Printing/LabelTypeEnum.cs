namespace PRINETOR.Freight.Model.Printing
{
    /// <summary>
    /// The label formats a printer takes, stored as LabelTypeId.
    /// </summary>
    public enum LabelTypeEnum
    {
        PNG = 1
    }
}
