using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using PRINETOR.Freight.Model.Geo;


namespace PRINETOR.Freight.Model
{
    /// <summary>
    /// Postal address. The length limits are checked only when DataAnnotations validation runs.
    /// </summary>
    public class Address
    {

        public Address()
        {
            // Starts these three as empty rather than null, so StreetAddress can call StartsWith
            // and Concat on a fresh instance.
            BuildingName = StreetNo = StreetName = "";
            // Defaults to NZ, so an address that never sets a country still passes the Required
            // check.
            CountryCode = "NZ";
        }

        [DisplayName("Building Name")]
        [StringLength(50)]
        public string BuildingName { get; set; }
        
        [DisplayName("Street No")]
        [StringLength(50)]
        public string StreetNo { get; set; }
        
        [DisplayName("Street Name")]
        [StringLength(50)]
        public string StreetName { get; set; }
        
        [DisplayName("Suburb")]
        [StringLength(50)]
        public string Suburb { get; set; }
        
        [DisplayName("State/City")]
        [StringLength(50)]
        public string City { get; set; }
        
        [DisplayName("Post Code")]
        [StringLength(10)]
        public string PostCode { get; set; }

        /// <summary>
        /// Two-letter code, and CountryName is derived from it.
        /// </summary>
        [DisplayName("Country Code")]
        [Required]
        [StringLength(2)]
        public string CountryCode { get; set; }

        [DisplayName("Country")]
        public string CountryName
        {
            get
            {
                return GeoHelper.CountryName(CountryCode);
            }
        }

        [DisplayName("Street Address")]
        public string StreetAddress
        {
            get
            {
                // An empty StreetNo matches any name, so the name alone is returned. Example: No
                // "12", Name "12 Main St" gives "12 Main St". No "12", Name "Main St" gives "12
                // Main St". A digit right after the number means the name starts with another
                // number: No "1", Name "10th Ave" gives "1 10th Ave". StartsWith throws if
                // StreetNo is null while StreetName is set.
                if (!string.IsNullOrEmpty(StreetName) && StreetName.StartsWith(StreetNo)
                    && !(StreetName.Length > StreetNo.Length && char.IsDigit(StreetName[StreetNo.Length])))
                {
                    // street number entered all into name (less common case)
                    return StreetName;
                }
                else
                {
                    // Trim drops the joining space when either part is empty. Example: No "", Name
                    // "Main St" gives "Main St".
                    return string.Concat(StreetNo, " " , StreetName).Trim();
                }
            }
            set
            {
                // Setting the full street clears the number, so the whole value lives in
                // StreetName and the getter returns it unchanged.
                StreetNo = "";
                StreetName = value;
            }
        }
    }
}
