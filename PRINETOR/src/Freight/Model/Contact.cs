/*
 * Holds a client delivery location, with its stored fields and linked Address, and builds
 * printable address text from them. Each label getter reads Name, ContactPerson, PhoneNumber and
 * Address afresh on every call. It uppercases the parts and joins them into lines or into one
 * comma-separated string, caching nothing. Most getters catch any exception and return an empty
 * string, and the AU label hands non-AU addresses to the general delivery label. The constructor
 * supplies an empty Address, so the getters start from a non-null one.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Text;
using Newtonsoft.Json;

namespace PRINETOR.Freight.Model
{
    /// <summary>
    /// Newtonsoft.Json leaves out properties marked JsonIgnore when it serializes a contact. The
    /// rest are written, including the AU label, PreferedCarrierTypes and CostCentreName.
    /// </summary>
    public class Contact
    {

        public Contact()
        {
            Id = 0;
            // CreatedAt and UpdatedAt come from two separate reads of the local clock, so they can
            // differ by a tick.
            CreatedAt = DateTime.Now;
            UpdatedAt = DateTime.Now;
            // A fresh Address keeps the label getters from returning empty just because no address
            // was assigned. Setting Address to null later brings that result back.
            this.Address = new Address(); 
        }

        #region DB Fields


        [DisplayName("Location Id")]
        public int Id { get; set; }

        [DisplayName("Client Id")]
        public int ClientId { get; set; }

        [DisplayName("Client Location Code")]
        [StringLength(20)]
        public string ClientLocationCode { get; set; }

        [DisplayName("Name")]
        [Required]
        [StringLength(50)]
        public string Name { get; set; }

        public Address Address { get; set; }

        [DisplayName("Email")]
        [StringLength(200)]
        public string Email { get; set; }

        [DisplayName("Contact Person")]
        [StringLength(50)]
        public string ContactPerson { get; set; }

        [DisplayName("Phone Number")]
        [StringLength(50)]
        public string PhoneNumber { get; set; }

        [DisplayName("Created At")]
        public DateTime CreatedAt { get; set; }

        [DisplayName("Updated By")]
        [StringLength(50)]
        public string UpdatedBy { get; set; }

        [DisplayName("Updated At")]
        public DateTime UpdatedAt { get; set; }

        [DisplayName("One Off Address")]
        public bool OneOffAddress { get; set; }

        [DisplayName("Is Rural")]
        public bool IsRural { get; set; }

        [DisplayName("Delivery Instructions")]
        [StringLength(120)]
        public string DeliveryInstructions { get; set; }

        [DisplayName("Send Tracking Email")]
        public bool SendTrackingEmail { get; set; }

        [DisplayName("Is Account Site")]
        public bool IsAccountSite { get; set; }

        [DisplayName("Cost Centre Id")]
        public int CostCentreId { get; set; }

        [DisplayName("Explicit Not Rural")]
        public bool ExplicitNotRural { get; set; }

        /// <summary>
        /// Nullable, unlike ClientId and CostCentreId, so a contact can be stored with no site.
        /// </summary>
        [DisplayName("Site Id")]
        public int? SiteId { get; set; }
        #endregion

        #region Non DB Fields

        /// <summary>
        /// Builds the multi-line shipping label with one AppendLine per entry, so the text ends
        /// with a newline. The order is name, then the ATTN or PH line, building, street, suburb
        /// and city, and finally country for non-NZ addresses.
        /// </summary>
        [JsonIgnore]
        public string Label_DeliveryAddress
        {
            get
            {
                // Any exception, such as a null City on an NZ address, yields an empty string
                // rather than a partial label.
                try
                {
                    // A null Address gives an empty label rather than one holding only the name
                    // and contact lines.
                    if (Address == null)
                        return string.Empty;

                    // build label for printing
                    List<string> lines = new List<string>();

                    // Add Address Line 1

                    if (!string.IsNullOrEmpty(Name))
                        lines.Add(Name.Trim().ToUpper());


                    ///// ATTN / PH

                    // A contact that repeats the name is left off the label, and kept as it is.
                    string contactPerson = ContactPerson == Name ? string.Empty : ContactPerson;
                    // Example: ContactPerson "Jo Lee" and PhoneNumber "021 555" give "ATTN: JO LEE
                    // (021 555)". With no contact the line becomes "PH: 021 555", and with neither
                    // no line is added.
                    if (!string.IsNullOrEmpty(contactPerson) && !string.IsNullOrEmpty(PhoneNumber))
                        lines.Add("ATTN: " + TrimAndUpper(contactPerson) + " (" + TrimAndUpper(PhoneNumber) + ")");
                    else if (!string.IsNullOrEmpty(contactPerson))
                        lines.Add("ATTN: " + TrimAndUpper(contactPerson));
                    else if (!string.IsNullOrEmpty(PhoneNumber))
                        lines.Add("PH: " + TrimAndUpper(PhoneNumber));

                    // Blank building or street values add no line, which changes the count that
                    // the NZ branch tests below.
                    if (!string.IsNullOrEmpty(Address.BuildingName))
                        lines.Add(Address.BuildingName.Trim().ToUpper());

                    if (!string.IsNullOrEmpty(Address.StreetAddress))
                        lines.Add(Address.StreetAddress.Trim().ToUpper());

                    #region Suburb/City
                    //add additional Suburb / City
                    if (Address.CountryCode == "NZ")
                    {
                        // With four or more lines already present and distinct suburb and city,
                        // both go on one line to keep the label short; otherwise they take
                        // separate lines. Without a suburb the city stands alone.
                        if (lines.Count >= 4 && !string.IsNullOrEmpty(Address.Suburb) && Address.Suburb != Address.City) // trigger two lines if address is longe
                            lines.Add(Address.Suburb.Trim().ToUpper() + ", " + Address.City.Trim().ToUpper());
                        else // below will be three lines so don't combine suburb/City
                        {
                            // Example: name and street alone make two lines, so suburb "Ponsonby"
                            // and city "Auckland" go on separate lines. Name, ATTN line, building
                            // and street make four lines, so they merge into "PONSONBY, AUCKLAND".
                            if (!string.IsNullOrEmpty(Address.Suburb) && Address.Suburb != Address.City)
                            {
                                lines.Add(Address.Suburb.Trim().ToUpper());
                                lines.Add(Address.City.Trim().ToUpper());
                            }
                            else
                                lines.Add(Address.City.Trim().ToUpper());
                        }
                    }
                    else
                    {
                        // Non-NZ addresses always get one suburb, city and postcode line. The
                        // suburb goes in as stored, while city and postcode are trimmed and
                        // uppercased. A null suburb leaves the line starting with ", ".
                        lines.Add(Address.Suburb + ", " + (Address.City ?? "").Trim().ToUpper() + " " + (Address.PostCode ?? "").Trim().ToUpper());
                    }
                    // A null CountryName throws here, and the catch turns the whole label into an
                    // empty string.
                    if (Address.CountryCode != "NZ")
                        lines.Add(Address.CountryName.Trim().ToUpper());

                    #endregion

                    // Assembly label
                    StringBuilder sb = new StringBuilder();
                    foreach (string line in lines)
                        sb.AppendLine(line);

                    return sb.ToString();
                }
                catch (Exception)
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Same layout as Label_DeliveryAddress, except that NZ addresses carry the postcode after
        /// the city on whichever line the city lands.
        /// </summary>
        [JsonIgnore]
        public string Label_DeliveryAddress_WithPostCode
        {
            get
            {
                try
                {
                    if (Address == null)
                        return string.Empty;

                    // build label for printing
                    List<string> lines = new List<string>();

                    // Add Address Line 1

                    if (!string.IsNullOrEmpty(Name))
                        lines.Add(Name.Trim().ToUpper());


                    ///// ATTN / PH

                    string contactPerson = ContactPerson == Name ? string.Empty : ContactPerson;
                    if (!string.IsNullOrEmpty(contactPerson) && !string.IsNullOrEmpty(PhoneNumber))
                        lines.Add("ATTN: " + TrimAndUpper(contactPerson) + " (" + TrimAndUpper(PhoneNumber) + ")");
                    else if (!string.IsNullOrEmpty(contactPerson))
                        lines.Add("ATTN: " + TrimAndUpper(contactPerson));
                    else if (!string.IsNullOrEmpty(PhoneNumber))
                        lines.Add("PH: " + TrimAndUpper(PhoneNumber));

                    if (!string.IsNullOrEmpty(Address.BuildingName))
                        lines.Add(Address.BuildingName.Trim().ToUpper());

                    if (!string.IsNullOrEmpty(Address.StreetAddress))
                        lines.Add(Address.StreetAddress.Trim().ToUpper());

                    #region Suburb/City
                    //add additional Suburb / City
                    if (Address.CountryCode == "NZ")
                    {
                        // The postcode is appended as stored, not trimmed or uppercased. A null
                        // PostCode concatenates as empty, leaving a trailing space after the city.
                        if (lines.Count >= 4 && !string.IsNullOrEmpty(Address.Suburb) && Address.Suburb != Address.City) // trigger two lines if address is longe
                            lines.Add(Address.Suburb.Trim().ToUpper() + ", " + Address.City.Trim().ToUpper() + " " + Address.PostCode);
                        else
                        {
                            // Example: suburb "Ponsonby", city "Auckland" and postcode "1011" with
                            // fewer than four lines give "PONSONBY" and then "AUCKLAND 1011".
                            if (!string.IsNullOrEmpty(Address.Suburb) && Address.Suburb != Address.City)
                            {
                                lines.Add(Address.Suburb.Trim().ToUpper());
                                lines.Add(Address.City.Trim().ToUpper() + " " + Address.PostCode);
                            }
                            else
                            {
                                lines.Add(Address.City.Trim().ToUpper() + " " + Address.PostCode);
                            }
                        }
                    }
                    else
                    {
                        // Non-NZ formatting matches the plain label, so the two labels differ only
                        // for NZ addresses.
                        lines.Add(Address.Suburb + ", " + (Address.City ?? "").Trim().ToUpper() + " " + (Address.PostCode ?? "").Trim().ToUpper());
                    }
                    if (Address.CountryCode != "NZ")
                        lines.Add(Address.CountryName.Trim().ToUpper());

                    #endregion

                    // Assembly label
                    StringBuilder sb = new StringBuilder();
                    foreach (string line in lines)
                        sb.AppendLine(line);

                    return sb.ToString();
                }
                catch (Exception)
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Only AU addresses get this layout, with suburb, city and postcode always on one line and
        /// no country line. Other countries fall back to Label_DeliveryAddress, which has its own
        /// catch.
        /// </summary>
        public string Label_DeliveryAddress_AU
        {
            get
            {
                try
                {
                    if (Address == null)
                        return string.Empty;

                    // The comparison is exact and case-sensitive, so a code of "au" takes the
                    // fallback.
                    if (Address.CountryCode != "AU")
                        return Label_DeliveryAddress;

                    // build label for printing
                    List<string> lines = new List<string>();

                    // Add Address Line 1

                    if (!string.IsNullOrEmpty(Name))
                        lines.Add(Name.Trim().ToUpper());

                    ///// ATTN / PH

                    string contactPerson = ContactPerson == Name ? string.Empty : ContactPerson;
                    if (!string.IsNullOrEmpty(contactPerson) && !string.IsNullOrEmpty(PhoneNumber))
                        lines.Add("ATTN: " + TrimAndUpper(contactPerson) + " (" + TrimAndUpper(PhoneNumber) + ")");
                    else if (!string.IsNullOrEmpty(contactPerson))
                        lines.Add("ATTN: " + TrimAndUpper(contactPerson));
                    else if (!string.IsNullOrEmpty(PhoneNumber))
                        lines.Add("PH: " + TrimAndUpper(PhoneNumber));

                    if (!string.IsNullOrEmpty(Address.BuildingName))
                        lines.Add(Address.BuildingName.Trim().ToUpper());

                    if (!string.IsNullOrEmpty(Address.StreetAddress))
                        lines.Add(Address.StreetAddress.Trim().ToUpper());

                    // Suburb and city are not compared here. Suburb "Sydney", city "Sydney" and
                    // postcode "2000" give "Sydney, SYDNEY 2000", since the suburb is not
                    // uppercased.
                    lines.Add(Address.Suburb + ", " + (Address.City ?? "").Trim().ToUpper() + " " + (Address.PostCode ?? "").Trim().ToUpper());

                    // Assembly label
                    StringBuilder sb = new StringBuilder();
                    foreach (string line in lines)
                        sb.AppendLine(line);

                    return sb.ToString();
                }
                catch (Exception)
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Compact comma-joined form with no space after each comma. Suburb and city always add
        /// their comma even when empty. Example: Name "Acme", street "1 Main St", no suburb and
        /// city "Auckland" give "ACME,1 MAIN ST,,AUCKLAND".
        /// </summary>
        [JsonIgnore]
        public string Label_1Line
        {
            get
            {
                string line = "";
                if (!string.IsNullOrEmpty(Name))
                    line += Name.Trim().ToUpper();
                // The separator is written before each part, so without a name the result starts
                // with a comma.
                if (!string.IsNullOrEmpty(Address.BuildingName))
                    line += "," + Address.BuildingName.Trim().ToUpper();
                if (!string.IsNullOrEmpty(Address.StreetAddress))
                    line += "," + Address.StreetAddress.Trim().ToUpper();
                line += "," + (Address.Suburb ?? "").Trim().ToUpper();
                line += "," + (Address.City ?? "").Trim().ToUpper();

                // Trim removes only whitespace at the ends, not leading or trailing commas.
                return line.Trim();
            }
        }

        /// <summary>
        /// Like Label_1Line, but with ", " separators and a postcode field. Each empty part still
        /// adds its separator: with no postcode the string ends in ", ", which Trim reduces to ",".
        /// </summary>
        [JsonIgnore]
        public string Label_1Line_With_Postcode
        {
            get
            {
                string line = "";
                if (!string.IsNullOrEmpty(Name))
                    line += Name.Trim().ToUpper();
                if (!string.IsNullOrEmpty(Address.BuildingName))
                    line += ", " + Address.BuildingName.Trim().ToUpper();
                if (!string.IsNullOrEmpty(Address.StreetAddress))
                    line += ", " + Address.StreetAddress.Trim().ToUpper();
                line += ", " + (Address.Suburb ?? "").Trim().ToUpper();
                line += ", " + (Address.City ?? "").Trim().ToUpper();
                line += ", " + (Address.PostCode ?? "").Trim().ToUpper();

                return line.Trim();
            }
        }

        /// <summary>
        /// Return address built as one string with embedded newlines. The first line holds name and
        /// building, the second street and suburb. Then comes the city with ", NZ", or the non-NZ
        /// suburb, city, postcode and country.
        /// </summary>
        [JsonIgnore]
        public string ReturnAddressFormat
        {
            get
            {
                try
                {
                    string staddress = "";
                    if (!string.IsNullOrEmpty(Name))
                        staddress += Name.Trim().ToUpper();
                    if (!string.IsNullOrEmpty(Address.BuildingName))
                        staddress += ", " + Address.BuildingName.Trim().ToUpper();
                    staddress += "\n";
                    if (!string.IsNullOrEmpty(Address.StreetAddress))
                        staddress += Address.StreetAddress.Trim().ToUpper() + ", ";
                    // For NZ with a suburb distinct from the city, the suburb ends its own line
                    // before "CITY, NZ"; non-NZ addresses use the one-line suburb, city and
                    // postcode form plus country.
                    if (!string.IsNullOrEmpty(Address.Suburb) && Address.Suburb != Address.City && Address.CountryCode == "NZ")
                        staddress += Address.Suburb.Trim().ToUpper() + "\n";


                    // Example: Acme, Tower, 1 Main St, Ponsonby, Auckland, NZ yields "ACME,
                    // TOWER", "1 MAIN ST, PONSONBY", "AUCKLAND, NZ". When the suburb equals the
                    // city, street and city share a line as "1 MAIN ST, AUCKLAND, NZ".
                    if (Address.CountryCode == "NZ")
                        staddress += (Address.City ?? "").Trim().ToUpper() + ", NZ\n";
                    else
                        staddress += Address.Suburb + ", " + (Address.City ?? "").Trim().ToUpper() + " " + (Address.PostCode ?? "").Trim().ToUpper();

                    if (Address.CountryCode != "NZ")
                        staddress += ", " + Address.CountryName.Trim().ToUpper();

                    // Trim drops the newline written after "NZ", so the result does not end with a
                    // line break.
                    return staddress.Trim();
                }
                catch (Exception)
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Multi-line international form: name, optional building, street, optional suburb, city
        /// with postcode, then country.
        /// </summary>
        [JsonIgnore]
        public string FullAddressInternational
        {
            get
            {
                try
                {
                    StringBuilder addressb = new StringBuilder();
                    // Name is appended even when null or empty, which gives a blank first line.
                    addressb.AppendLine(Name);
                    if (!string.IsNullOrEmpty(Address.BuildingName))
                        addressb.AppendLine(Address.BuildingName);

                    //2. Street
                    addressb.AppendLine(Address.StreetAddress ?? "");
                    // Suburb is printed only when set and different from city, exactly compared; a
                    // null PostCode or City throws and returns empty.
                    if (!string.IsNullOrEmpty(Address.Suburb) && Address.Suburb != Address.City)
                        addressb.AppendLine(Address.Suburb.Trim());

                    //3. city + postcode
                    addressb.AppendLine(Address.City.Trim() + " " + Address.PostCode.Trim());

                    //4. country
                    addressb.AppendLine(Address.CountryName);


                    // Unlike the other labels, this one writes the country line for NZ addresses
                    // too. Every part, the name included, is uppercased here in one pass with
                    // invariant rules.
                    return addressb.ToString().ToUpperInvariant();
                }
                catch (Exception)
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// The constructor does not create this list, so it stays null until assigned.
        /// </summary>
        public List<Carrier.CarrierTypeEnum> PreferedCarrierTypes { get; set; }
        
        /// <summary>
        /// Used only for the ATTN and PH parts. Null or empty returns an empty string instead of
        /// throwing, and uppercasing here uses invariant culture where the other parts use ToUpper.
        /// </summary>
        private string TrimAndUpper(string str)
        {
            if (string.IsNullOrEmpty(str))
                return string.Empty;

            return str.Trim().ToUpperInvariant();
        }

        public string CostCentreName { get; set; }
        #endregion
    }
}
