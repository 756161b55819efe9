/*
 * An id and name pair for one label type, with no behaviour.
 */
namespace PRINETOR.Print.Model
{
    public class LabelType
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
