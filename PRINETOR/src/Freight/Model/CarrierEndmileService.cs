/*
 * A plain id and name pair, with display labels for UI binding.
 */
using System.ComponentModel;

namespace PRINETOR.Freight.Model
{
    public class CarrierEndmileService
    {
        [DisplayName("Id")]
        public int Id { get; set; }
        
        [DisplayName("Name")]
        public string Name { get; set; }

    }

    
}
