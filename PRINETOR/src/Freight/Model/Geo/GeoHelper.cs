/*
 * Maps country codes to display names using two static tables that are built on first use: one
 * holds general upper-case names and the other holds a carrier's mixed-case spellings. Each public
 * method first returns an empty string for null or empty input. It then builds its own table under
 * the shared lock if that table is still null, tries the input as a key, and then tries it as a
 * stored name. A miss in both cases gives an empty string. The tables are independent, so a name
 * produced by one method is recognised by the other only when the spelling is identical.
 */
using System.Collections.Generic;

namespace PRINETOR.Freight.Model.Geo
{
    /// <summary>
    /// Static lookup from two-letter country codes to display names. It keeps two separate tables
    /// because the general list and the postal carrier's list spell names differently, for example
    /// "CÔTE D'IVOIRE" against "Cote d'Ivoire".
    /// </summary>
    public class GeoHelper
    {
        /// <summary>
        /// Built lazily on the first call to CountryName and then kept for the life of the process.
        /// It is filled under tableLock, so a thread arriving at the same moment waits for the
        /// whole table rather than reading it half filled.
        /// </summary>
        static Dictionary<string, string> countries;
        /// <summary>
        /// Built lazily on the first call to CountryName_NZPost, under the same lock. It holds
        /// codes the general table lacks, such as "AY", "AC", "IC", "KO", "MI", "XE", "CS" and
        /// "WK".
        /// </summary>
        static Dictionary<string, string> countries_nzpost;
        /// <summary>
        /// One lock object guards the first fill of both tables. While a thread fills the general
        /// table, a first call to CountryName_NZPost on another thread waits too, and the reverse
        /// also holds. The lock is still taken on every later call, but it covers only the null
        /// check, so once both tables exist each call costs one lock acquire and a field read
        /// before the lookups run outside the lock.
        /// </summary>
        static readonly object tableLock = new object();


        /// <summary>
        /// Returns the general display name for a code. A value that is already a full name from
        /// this table comes back unchanged. Anything else gives an empty string.
        /// </summary>
        public static string CountryName(string alpha2)
        {
            // Null and empty input both return an empty string before the table is built, so
            // callers never get null back.
            if (string.IsNullOrEmpty(alpha2))
            {
                // This empty literal equals the string.Empty returned at the end of the method. A
                // caller can therefore treat every miss the same way, whether the input was null,
                // empty or simply unknown, by testing the result with string.IsNullOrEmpty.
                return "";
            }

            // A null table means this is the first call, so the table is filled here. Every key
            // must be unique, because Dictionary.Add throws ArgumentException on a duplicate key
            // and that would fail this first call.
            lock (tableLock)
            if (countries == null)
            {
                // The field is assigned before any entry is added. Other threads cannot read the
                // partly filled table, because they wait on tableLock before the null check. If an
                // Add threw, though, the field would stay non-null, and later calls would skip
                // this block and look up whatever entries had already been added.
                countries = new Dictionary<string, string>();
                // Keys are upper-case two-letter codes, and both key and value are matched
                // exactly. The spelling stored in each entry is therefore the only form that the
                // value check further down will accept for that country.
                countries.Add("AF", "AFGHANISTAN");
                // The stored name starts with a non-ASCII letter, so an ASCII spelling such as
                // "ALAND ISLANDS" misses the value check and returns an empty string. The carrier
                // table stores this country as "Aland Islands", without the accent and in mixed
                // case.
                countries.Add("AX", "ÅLAND ISLANDS");
                countries.Add("AL", "ALBANIA");
                countries.Add("DZ", "ALGERIA");
                countries.Add("AS", "AMERICAN SAMOA");
                countries.Add("AD", "ANDORRA");
                countries.Add("AO", "ANGOLA");
                countries.Add("AI", "ANGUILLA");
                countries.Add("AQ", "ANTARCTICA");
                countries.Add("AG", "ANTIGUA AND BARBUDA");
                countries.Add("AR", "ARGENTINA");
                countries.Add("AM", "ARMENIA");
                countries.Add("AW", "ARUBA");
                countries.Add("AU", "AUSTRALIA");
                countries.Add("AT", "AUSTRIA");
                countries.Add("AZ", "AZERBAIJAN");
                countries.Add("BS", "BAHAMAS");
                countries.Add("BH", "BAHRAIN");
                countries.Add("BD", "BANGLADESH");
                countries.Add("BB", "BARBADOS");
                countries.Add("BY", "BELARUS");
                countries.Add("BE", "BELGIUM");
                countries.Add("BZ", "BELIZE");
                countries.Add("BJ", "BENIN");
                countries.Add("BM", "BERMUDA");
                countries.Add("BT", "BHUTAN");
                countries.Add("BO", "BOLIVIA");
                countries.Add("BA", "BOSNIA AND HERZEGOVINA");
                countries.Add("BW", "BOTSWANA");
                countries.Add("BV", "BOUVET ISLAND");
                countries.Add("BR", "BRAZIL");
                countries.Add("IO", "BRITISH INDIAN OCEAN TERRITORY");
                countries.Add("BN", "BRUNEI DARUSSALAM");
                countries.Add("BG", "BULGARIA");
                countries.Add("BF", "BURKINA FASO");
                countries.Add("BI", "BURUNDI");
                countries.Add("KH", "CAMBODIA");
                countries.Add("CM", "CAMEROON");
                countries.Add("CA", "CANADA");
                countries.Add("CV", "CAPE VERDE");
                countries.Add("KY", "CAYMAN ISLANDS");
                countries.Add("CF", "CENTRAL AFRICAN REPUBLIC");
                countries.Add("TD", "CHAD");
                countries.Add("CL", "CHILE");
                // This name is mixed case, unlike the rest of the table, and matches the carrier
                // table's spelling exactly.
                countries.Add("CN", "China - Peoples Republic of");
                countries.Add("CX", "CHRISTMAS ISLAND");
                countries.Add("CC", "COCOS (KEELING) ISLANDS");
                countries.Add("CO", "COLOMBIA");
                countries.Add("KM", "COMOROS");
                countries.Add("CG", "CONGO");
                // Long official forms with a trailing comma clause, like this one, are kept whole.
                // Passing only "CONGO" matches the separate "CG" entry's name rather than this
                // one.
                countries.Add("CD", "CONGO, THE DEMOCRATIC REPUBLIC OF THE");
                countries.Add("CK", "COOK ISLANDS");
                countries.Add("CR", "COSTA RICA");
                // The circumflex is part of the stored text, so "COTE D'IVOIRE" misses the value
                // check. The carrier table's "Cote d'Ivoire" differs in both accent and case, so
                // neither method accepts the other's name for this code.
                countries.Add("CI", "CÔTE D'IVOIRE");
                countries.Add("HR", "CROATIA");
                countries.Add("CU", "CUBA");
                countries.Add("CY", "CYPRUS");
                countries.Add("CZ", "CZECH REPUBLIC");
                countries.Add("DK", "DENMARK");
                countries.Add("DJ", "DJIBOUTI");
                countries.Add("DM", "DOMINICA");
                countries.Add("DO", "DOMINICAN REPUBLIC");
                countries.Add("EC", "ECUADOR");
                countries.Add("EG", "EGYPT");
                countries.Add("SV", "EL SALVADOR");
                countries.Add("GQ", "EQUATORIAL GUINEA");
                countries.Add("ER", "ERITREA");
                countries.Add("EE", "ESTONIA");
                countries.Add("ET", "ETHIOPIA");
                countries.Add("FK", "FALKLAND ISLANDS (MALVINAS)");
                countries.Add("FO", "FAROE ISLANDS");
                countries.Add("FJ", "FIJI");
                countries.Add("FI", "FINLAND");
                countries.Add("FR", "FRANCE");
                countries.Add("GF", "FRENCH GUIANA");
                // Mixed case, unlike its neighbours, and matches the carrier table's spelling
                // exactly.
                countries.Add("PF", "French Polynesia (Tahiti)");
                countries.Add("TF", "FRENCH SOUTHERN TERRITORIES");
                countries.Add("GA", "GABON");
                countries.Add("GM", "GAMBIA");
                countries.Add("GE", "GEORGIA");
                countries.Add("DE", "GERMANY");
                countries.Add("GH", "GHANA");
                countries.Add("GI", "GIBRALTAR");
                countries.Add("GR", "GREECE");
                countries.Add("GL", "GREENLAND");
                countries.Add("GD", "GRENADA");
                countries.Add("GP", "GUADELOUPE");
                countries.Add("GU", "GUAM");
                countries.Add("GT", "GUATEMALA");
                countries.Add("GG", "GUERNSEY");
                countries.Add("GN", "GUINEA");
                countries.Add("GW", "GUINEA-BISSAU");
                countries.Add("GY", "GUYANA");
                countries.Add("HT", "HAITI");
                countries.Add("HM", "HEARD ISLAND AND MCDONALD ISLANDS");
                countries.Add("VA", "HOLY SEE (VATICAN CITY STATE)");
                countries.Add("HN", "HONDURAS");
                countries.Add("HK", "HONG KONG");
                countries.Add("HU", "HUNGARY");
                countries.Add("IS", "ICELAND");
                countries.Add("IN", "INDIA");
                countries.Add("ID", "INDONESIA");
                // The general table uses the long comma form here, while the carrier table stores
                // just "Iran". The same code therefore yields different text depending on which
                // method is called, and each method rejects the other's name.
                countries.Add("IR", "IRAN, ISLAMIC REPUBLIC OF");
                countries.Add("IQ", "IRAQ");
                countries.Add("IE", "IRELAND");
                countries.Add("IM", "ISLE OF MAN");
                countries.Add("IL", "ISRAEL");
                countries.Add("IT", "ITALY");
                countries.Add("JM", "JAMAICA");
                countries.Add("JP", "JAPAN");
                countries.Add("JE", "JERSEY");
                countries.Add("JO", "JORDAN");
                countries.Add("KZ", "KAZAKHSTAN");
                countries.Add("KE", "KENYA");
                countries.Add("KI", "KIRIBATI");
                // "KP" and "KR" are listed under their common names, which breaks the table's
                // alphabetical order.
                countries.Add("KP", "NORTH KOREA");
                countries.Add("KR", "SOUTH KOREA");
                countries.Add("KW", "KUWAIT");
                countries.Add("KG", "KYRGYZSTAN");
                countries.Add("LA", "LAO PEOPLE'S DEMOCRATIC REPUBLIC");
                countries.Add("LV", "LATVIA");
                countries.Add("LB", "LEBANON");
                countries.Add("LS", "LESOTHO");
                countries.Add("LR", "LIBERIA");
                countries.Add("LY", "LIBYAN ARAB JAMAHIRIYA");
                countries.Add("LI", "LIECHTENSTEIN");
                countries.Add("LT", "LITHUANIA");
                countries.Add("LU", "LUXEMBOURG");
                countries.Add("MO", "MACAO");
                // This long form and the carrier table's "Macedonia" share no exact match, so a
                // name stored by one method never passes the value check of the other.
                countries.Add("MK", "MACEDONIA, THE FORMER YUGOSLAV REPUBLIC OF");
                countries.Add("MG", "MADAGASCAR");
                countries.Add("MW", "MALAWI");
                countries.Add("MY", "MALAYSIA");
                countries.Add("MV", "MALDIVES");
                countries.Add("ML", "MALI");
                countries.Add("MT", "MALTA");
                countries.Add("MH", "MARSHALL ISLANDS");
                countries.Add("MQ", "MARTINIQUE");
                countries.Add("MR", "MAURITANIA");
                countries.Add("MU", "MAURITIUS");
                countries.Add("YT", "MAYOTTE");
                countries.Add("MX", "MEXICO");
                countries.Add("FM", "MICRONESIA, FEDERATED STATES OF");
                countries.Add("MD", "MOLDOVA, REPUBLIC OF");
                countries.Add("MC", "MONACO");
                countries.Add("MN", "MONGOLIA");
                countries.Add("ME", "MONTENEGRO");
                countries.Add("MS", "MONTSERRAT");
                countries.Add("MA", "MOROCCO");
                countries.Add("MZ", "MOZAMBIQUE");
                countries.Add("MM", "MYANMAR");
                countries.Add("NA", "NAMIBIA");
                countries.Add("NR", "NAURU");
                countries.Add("NP", "NEPAL");
                countries.Add("NL", "NETHERLANDS");
                countries.Add("AN", "NETHERLANDS ANTILLES");
                countries.Add("NC", "NEW CALEDONIA");
                // CountryName("NZ") returns "NEW ZEALAND". Calling it again with that result
                // returns "NEW ZEALAND" through the value check, so repeated calls on the method's
                // own output are stable. The same holds for every entry, and an empty result also
                // maps to an empty result.
                countries.Add("NZ", "NEW ZEALAND");
                countries.Add("NI", "NICARAGUA");
                countries.Add("NE", "NIGER");
                countries.Add("NG", "NIGERIA");
                countries.Add("NU", "NIUE");
                countries.Add("NF", "NORFOLK ISLAND");
                countries.Add("MP", "NORTHERN MARIANA ISLANDS");
                countries.Add("NO", "NORWAY");
                countries.Add("OM", "OMAN");
                countries.Add("PK", "PAKISTAN");
                countries.Add("PW", "PALAU");
                countries.Add("PS", "PALESTINIAN TERRITORY, OCCUPIED");
                countries.Add("PA", "PANAMA");
                countries.Add("PG", "PAPUA NEW GUINEA");
                countries.Add("PY", "PARAGUAY");
                countries.Add("PE", "PERU");
                countries.Add("PH", "PHILIPPINES");
                countries.Add("PN", "PITCAIRN");
                countries.Add("PL", "POLAND");
                countries.Add("PT", "PORTUGAL");
                countries.Add("PR", "PUERTO RICO");
                countries.Add("QA", "QATAR");
                // This name is accented, like "ÅLAND ISLANDS" and "SAINT BARTHÉLEMY". The carrier
                // table stores the unaccented "Reunion", so only the exact accented form passes
                // this table's value check.
                countries.Add("RE", "RÉUNION");
                countries.Add("RO", "ROMANIA");
                countries.Add("RU", "RUSSIAN FEDERATION");
                countries.Add("RW", "RWANDA");
                countries.Add("BL", "SAINT BARTHÉLEMY");
                countries.Add("SH", "SAINT HELENA");
                countries.Add("KN", "SAINT KITTS AND NEVIS");
                countries.Add("LC", "SAINT LUCIA");
                countries.Add("MF", "SAINT MARTIN");
                countries.Add("PM", "SAINT PIERRE AND MIQUELON");
                countries.Add("VC", "SAINT VINCENT AND THE GRENADINES");
                // The parenthesised word is part of the stored name, so "SAMOA" on its own returns
                // an empty string. "AS" is a separate entry with a different name.
                countries.Add("WS", "SAMOA (INDEPENDENT)");
                countries.Add("SM", "SAN MARINO");
                countries.Add("ST", "SAO TOME AND PRINCIPE");
                countries.Add("SA", "SAUDI ARABIA");
                countries.Add("SN", "SENEGAL");
                countries.Add("RS", "SERBIA");
                countries.Add("SC", "SEYCHELLES");
                countries.Add("SL", "SIERRA LEONE");
                countries.Add("SG", "SINGAPORE");
                countries.Add("SK", "SLOVAKIA");
                countries.Add("SI", "SLOVENIA");
                countries.Add("SB", "SOLOMON ISLANDS");
                countries.Add("SO", "SOMALIA");
                countries.Add("ZA", "SOUTH AFRICA");
                countries.Add("GS", "SOUTH GEORGIA AND THE SOUTH SANDWICH ISLANDS");
                countries.Add("ES", "SPAIN");
                countries.Add("LK", "SRI LANKA");
                countries.Add("SD", "SUDAN");
                countries.Add("SR", "SURINAME");
                countries.Add("SJ", "SVALBARD AND JAN MAYEN");
                countries.Add("SZ", "SWAZILAND");
                countries.Add("SE", "SWEDEN");
                countries.Add("CH", "SWITZERLAND");
                countries.Add("SY", "SYRIAN ARAB REPUBLIC");
                countries.Add("TW", "TAIWAN");
                countries.Add("TJ", "TAJIKISTAN");
                countries.Add("TZ", "TANZANIA, UNITED REPUBLIC OF");
                countries.Add("TH", "THAILAND");
                // "TL" and "TP" both resolve, but to different names: "TIMOR-LESTE" here and "EAST
                // TIMOR" at the end of the table. The value check returns whichever of the two
                // names was passed in.
                countries.Add("TL", "TIMOR-LESTE");
                countries.Add("TG", "TOGO");
                countries.Add("TK", "TOKELAU");
                countries.Add("TO", "TONGA");
                countries.Add("TT", "TRINIDAD AND TOBAGO");
                countries.Add("TN", "TUNISIA");
                countries.Add("TR", "TURKEY");
                countries.Add("TM", "TURKMENISTAN");
                countries.Add("TC", "TURKS AND CAICOS ISLANDS");
                countries.Add("TV", "TUVALU");
                countries.Add("UG", "UGANDA");
                countries.Add("UA", "UKRAINE");
                countries.Add("AE", "UNITED ARAB EMIRATES");
                // "GB" and "UK" both map to the same name. Adding the same value twice is allowed,
                // because only the keys have to be unique.
                countries.Add("GB", "UNITED KINGDOM");
                // The value check returns only the input text, so passing "UNITED KINGDOM" gives
                // back "UNITED KINGDOM" and carries no information about whether "GB" or "UK"
                // produced it.
                countries.Add("UK", "UNITED KINGDOM");
                countries.Add("US", "UNITED STATES");
                countries.Add("UM", "UNITED STATES MINOR OUTLYING ISLANDS");
                countries.Add("UY", "URUGUAY");
                countries.Add("UZ", "UZBEKISTAN");
                countries.Add("VU", "VANUATU");
                countries.Add("VE", "VENEZUELA, BOLIVARIAN REPUBLIC OF");
                // The stored form has a space, so "VIETNAM", the carrier table's spelling in upper
                // case, misses here. The carrier method in turn stores "Vietnam" and rejects "VIET
                // NAM".
                countries.Add("VN", "VIET NAM");
                countries.Add("VG", "VIRGIN ISLANDS, BRITISH");
                countries.Add("VI", "VIRGIN ISLANDS, U.S.");
                countries.Add("WF", "WALLIS AND FUTUNA");
                countries.Add("EH", "WESTERN SAHARA");
                countries.Add("YE", "YEMEN");
                countries.Add("ZM", "ZAMBIA");
                countries.Add("ZW", "ZIMBABWE");
                // "TP" sits at the end rather than in alphabetical order, and it exists alongside
                // "TL". A reverse lookup of a name therefore cannot tell which code it came from.
                countries.Add("TP", "EAST TIMOR");
            }

            // The key lookup is case-sensitive, so "nz" will not match "NZ". It then falls through
            // to the value check below and returns an empty string.
            if (countries.ContainsKey(alpha2))
            {
                // The indexer repeats the hash lookup that ContainsKey has just done. Every stored
                // value is a non-empty literal, so a hit always returns a real name: "DE" gives
                // "GERMANY" and "UK" gives "UNITED KINGDOM".
                return countries[alpha2];
            }

            // This is the reverse path. Input that is already a stored name, for example "NEW
            // ZEALAND", is returned as is. The match is exact and case-sensitive, so "New Zealand"
            // returns an empty string. ContainsValue scans every entry, so this path is linear in
            // the size of the table.
            if (countries.ContainsValue(alpha2))
            {
                // The caller's own string is returned. Because the default string equality is
                // ordinal, its text is identical to the stored name. A two-letter code can never
                // match at this point, because no stored name is shorter than four characters, so
                // codes and names cannot be confused.
                return alpha2;
            }

            // Unknown codes, lower-case codes and differently spelled names all end here. For
            // example "XX", "gb", "Germany" and "New Zealand" each return an empty string from
            // this method.
            return string.Empty;

        }



        /// <summary>
        /// The carrier-specific counterpart of CountryName, with the same empty, key and value
        /// rules. It uses the carrier's spellings, for example "NZ" becomes "New Zealand".
        /// </summary>
        public static string CountryName_NZPost(string code)
        {
            // Null and empty input both return an empty string before the carrier table is built.
            if (string.IsNullOrEmpty(code))
            {
                // As in CountryName, an empty string is the only signal for "no match". Null is
                // never returned, so callers need no separate null check on the result.
                return "";
            }

            // A null table means this is the first call, so the table is filled here. Each key
            // must be unique, or Add throws and this first call fails.
            lock (tableLock)
            if (countries_nzpost == null)
            {
                // As with the general table, the field is set before any entry is added. The
                // shared lock makes first callers of either method wait until this block ends, so
                // none of them reads a half-built carrier table.
                countries_nzpost = new Dictionary<string, string>();
                // Names here are mixed case and mostly unaccented, so the same code usually gives
                // different text than in CountryName. For example, "AF" gives "Afghanistan" here
                // but "AFGHANISTAN" from the general method.
                countries_nzpost.Add("AF", "Afghanistan");
                countries_nzpost.Add("AX", "Aland Islands");
                countries_nzpost.Add("AL", "Albania");
                // CountryName("AY") returns an empty string because the general table has no such
                // key, while this method returns "Alderney". A caller that needs these extra codes
                // must use this method.
                countries_nzpost.Add("AY", "Alderney");
                countries_nzpost.Add("DZ", "Algeria");
                countries_nzpost.Add("AS", "American Samoa");
                countries_nzpost.Add("AD", "Andorra");
                countries_nzpost.Add("AO", "Angola");
                countries_nzpost.Add("AI", "Anguilla");
                countries_nzpost.Add("AQ", "Antarctica");
                countries_nzpost.Add("AG", "Antigua and Barbuda");
                countries_nzpost.Add("AR", "Argentina");
                countries_nzpost.Add("AM", "Armenia");
                countries_nzpost.Add("AW", "Aruba");
                countries_nzpost.Add("AU", "Australia");
                countries_nzpost.Add("AT", "Austria");
                countries_nzpost.Add("AZ", "Azerbaijan");
                countries_nzpost.Add("AC", "Azores");
                countries_nzpost.Add("BS", "Bahamas");
                countries_nzpost.Add("BH", "Bahrain");
                countries_nzpost.Add("BD", "Bangladesh");
                countries_nzpost.Add("BB", "Barbados");
                countries_nzpost.Add("BY", "Belarus");
                countries_nzpost.Add("BE", "Belgium");
                countries_nzpost.Add("BZ", "Belize");
                countries_nzpost.Add("BJ", "Benin");
                countries_nzpost.Add("BM", "Bermuda");
                countries_nzpost.Add("BT", "Bhutan");
                countries_nzpost.Add("BO", "Bolivia");
                countries_nzpost.Add("BA", "Bosnia and Herzegovina");
                countries_nzpost.Add("BW", "Botswana");
                countries_nzpost.Add("BV", "Bouvet Island");
                countries_nzpost.Add("BR", "Brazil");
                // Several names here are shortened with forms such as "Ter", "Is", "Rep" and
                // "isl.". The value check needs that exact short text, so "British Indian Ocean
                // Territory" returns an empty string.
                countries_nzpost.Add("IO", "British Indian Ocean Ter");
                countries_nzpost.Add("BN", "Brunei Darussalam");
                countries_nzpost.Add("BG", "Bulgaria");
                // The mixed "FASO" capitalisation is stored exactly as shown, and the value check
                // below only matches that exact text.
                countries_nzpost.Add("BF", "Burkina FASO");
                countries_nzpost.Add("BI", "Burundi");
                countries_nzpost.Add("KH", "Cambodia");
                countries_nzpost.Add("CM", "Cameroon");
                countries_nzpost.Add("CA", "Canada");
                countries_nzpost.Add("IC", "Canary Islands");
                countries_nzpost.Add("CV", "Cape Verde");
                countries_nzpost.Add("KY", "Cayman Islands");
                // The short "Rep" form is the only spelling that passes the value check here.
                // "Central African Republic" misses in this table, and "CENTRAL AFRICAN REPUBLIC"
                // matches only in the general table.
                countries_nzpost.Add("CF", "Central African Rep");
                countries_nzpost.Add("TD", "Chad");
                countries_nzpost.Add("CL", "Chile");
                // This name and "French Polynesia (Tahiti)" are spelled identically in both
                // tables. Passing either one to either method therefore returns it unchanged,
                // whereas most other names pass only the value check of the table that stores
                // them.
                countries_nzpost.Add("CN", "China - Peoples Republic of");
                countries_nzpost.Add("CX", "Christmas Island");
                countries_nzpost.Add("CC", "Cocos (Keeling) Is");
                countries_nzpost.Add("CO", "Colombia");
                countries_nzpost.Add("KM", "Comoros");
                countries_nzpost.Add("CG", "Congo");
                // This name mixes an abbreviation with lower-case words, so it matches only when
                // passed in exactly this form. The general table's "CONGO, THE DEMOCRATIC REPUBLIC
                // OF THE" is not recognised here.
                countries_nzpost.Add("CD", "Congo, democ. republic");
                countries_nzpost.Add("CK", "Cook Islands");
                countries_nzpost.Add("CR", "Costa Rica");
                countries_nzpost.Add("CI", "Cote d'Ivoire");
                countries_nzpost.Add("HR", "Croatia");
                countries_nzpost.Add("CU", "Cuba");
                countries_nzpost.Add("CY", "Cyprus");
                countries_nzpost.Add("CZ", "Czech Republic");
                countries_nzpost.Add("DK", "Denmark");
                countries_nzpost.Add("DJ", "Djibouti");
                countries_nzpost.Add("DM", "Dominica");
                countries_nzpost.Add("DO", "Dominican Republic");
                // Here "TP" sits in alphabetical order by its name, unlike in the general table.
                // It still exists alongside "TL", which maps to "Timor Leste" without a hyphen.
                countries_nzpost.Add("TP", "East Timor");
                countries_nzpost.Add("EC", "Ecuador");
                countries_nzpost.Add("EG", "Egypt");
                countries_nzpost.Add("SV", "El Salvador");
                countries_nzpost.Add("GQ", "Equatorial Guinea");
                countries_nzpost.Add("ER", "Eritrea");
                countries_nzpost.Add("EE", "Estonia");
                countries_nzpost.Add("ET", "Ethiopia");
                countries_nzpost.Add("FK", "Falkland Islands");
                countries_nzpost.Add("FO", "Faroe Islands");
                countries_nzpost.Add("FJ", "Fiji");
                countries_nzpost.Add("FI", "Finland");
                countries_nzpost.Add("FR", "France");
                countries_nzpost.Add("GF", "French Guiana");
                countries_nzpost.Add("PF", "French Polynesia (Tahiti)");
                countries_nzpost.Add("TF", "French Southern Ter");
                countries_nzpost.Add("GA", "Gabon");
                countries_nzpost.Add("GM", "Gambia");
                countries_nzpost.Add("GE", "Georgia");
                countries_nzpost.Add("DE", "Germany");
                countries_nzpost.Add("GH", "Ghana");
                countries_nzpost.Add("GI", "Gibraltar");
                countries_nzpost.Add("GR", "Greece");
                countries_nzpost.Add("GL", "Greenland");
                countries_nzpost.Add("GD", "Grenada");
                countries_nzpost.Add("GP", "Guadeloupe");
                countries_nzpost.Add("GU", "Guam");
                countries_nzpost.Add("GT", "Guatemala");
                countries_nzpost.Add("GG", "Guernsey");
                countries_nzpost.Add("GN", "Guinea");
                countries_nzpost.Add("GW", "Guinea-Bissau");
                countries_nzpost.Add("GY", "Guyana");
                countries_nzpost.Add("HT", "Haiti");
                countries_nzpost.Add("HM", "Heard and McDonald Is");
                countries_nzpost.Add("VA", "Holy See (Vatican City State)");
                countries_nzpost.Add("HN", "Honduras");
                countries_nzpost.Add("HK", "Hong Kong");
                countries_nzpost.Add("HU", "Hungary");
                countries_nzpost.Add("IS", "Iceland");
                countries_nzpost.Add("IN", "India");
                countries_nzpost.Add("ID", "Indonesia");
                // The short form here and the general table's long form for this code share no
                // exact match. Each name passes only the value check of its own method.
                countries_nzpost.Add("IR", "Iran");
                countries_nzpost.Add("IQ", "Iraq");
                countries_nzpost.Add("IE", "Ireland");
                countries_nzpost.Add("IM", "Isle of Man");
                countries_nzpost.Add("IL", "Israel");
                countries_nzpost.Add("IT", "Italy");
                countries_nzpost.Add("JM", "Jamaica");
                countries_nzpost.Add("JP", "Japan");
                countries_nzpost.Add("JE", "Jersey");
                countries_nzpost.Add("JO", "Jordan");
                countries_nzpost.Add("KZ", "Kazakhstan");
                countries_nzpost.Add("KE", "Kenya");
                countries_nzpost.Add("KI", "Kiribati");
                // This is one of the codes found only in this table. CountryName("KO") returns an
                // empty string, while this method returns "Kosovo".
                countries_nzpost.Add("KO", "Kosovo");
                countries_nzpost.Add("KW", "Kuwait");
                countries_nzpost.Add("KG", "Kyrgyzstan");
                countries_nzpost.Add("LA", "Lao People's Dem Rep");
                countries_nzpost.Add("LV", "Latvia");
                countries_nzpost.Add("LB", "Lebanon");
                countries_nzpost.Add("LS", "Lesotho");
                countries_nzpost.Add("LR", "Liberia");
                countries_nzpost.Add("LY", "Libya");
                countries_nzpost.Add("LI", "Liechtenstein");
                countries_nzpost.Add("LT", "Lithuania");
                countries_nzpost.Add("LU", "Luxembourg");
                countries_nzpost.Add("MO", "Macau");
                countries_nzpost.Add("MK", "Macedonia");
                countries_nzpost.Add("MG", "Madagascar");
                countries_nzpost.Add("MW", "Malawi");
                countries_nzpost.Add("MY", "Malaysia");
                countries_nzpost.Add("MV", "Maldives");
                countries_nzpost.Add("ML", "Mali");
                countries_nzpost.Add("MT", "Malta");
                countries_nzpost.Add("MH", "Marshall Islands");
                countries_nzpost.Add("MQ", "Martinique");
                countries_nzpost.Add("MR", "Mauritania");
                countries_nzpost.Add("MU", "Mauritius");
                countries_nzpost.Add("YT", "Mayotte");
                countries_nzpost.Add("MX", "Mexico");
                countries_nzpost.Add("FM", "Micronesia");
                countries_nzpost.Add("MI", "Midway Island");
                countries_nzpost.Add("MD", "Moldova, Republic of");
                countries_nzpost.Add("MC", "Monaco");
                countries_nzpost.Add("MN", "Mongolia");
                countries_nzpost.Add("ME", "Montenegro");
                countries_nzpost.Add("MS", "Montserrat");
                countries_nzpost.Add("MA", "Morocco");
                countries_nzpost.Add("MZ", "Mozambique");
                countries_nzpost.Add("MM", "Myanmar");
                countries_nzpost.Add("NA", "Namibia");
                countries_nzpost.Add("NR", "Nauru");
                countries_nzpost.Add("NP", "Nepal");
                countries_nzpost.Add("NL", "Netherlands");
                countries_nzpost.Add("AN", "Netherlands Antilles");
                countries_nzpost.Add("NC", "New Caledonia");
                // CountryName_NZPost("NZ") returns "New Zealand". Passing that result to
                // CountryName returns an empty string, because that table stores "NEW ZEALAND" and
                // both checks are case-sensitive.
                countries_nzpost.Add("NZ", "New Zealand");
                countries_nzpost.Add("NI", "Nicaragua");
                countries_nzpost.Add("NE", "Niger");
                countries_nzpost.Add("NG", "Nigeria");
                countries_nzpost.Add("NU", "Niue");
                countries_nzpost.Add("NF", "Norfolk Island");
                // Here "KP" and "KR" sit in order by their common names, "North Korea" and "South
                // Korea". Only the case differs from the general table's names for these codes.
                countries_nzpost.Add("KP", "North Korea");
                countries_nzpost.Add("MP", "Northern Mariana Is.");
                countries_nzpost.Add("NO", "Norway");
                countries_nzpost.Add("OM", "Oman");
                countries_nzpost.Add("PK", "Pakistan");
                countries_nzpost.Add("PW", "Palau");
                // The short name here differs from the general table's "PALESTINIAN TERRITORY,
                // OCCUPIED", so neither method accepts the other's name for this code.
                countries_nzpost.Add("PS", "Palestine");
                countries_nzpost.Add("PA", "Panama");
                countries_nzpost.Add("PG", "Papua New Guinea");
                countries_nzpost.Add("PY", "Paraguay");
                countries_nzpost.Add("PE", "Peru");
                countries_nzpost.Add("PH", "Philippines");
                countries_nzpost.Add("PN", "Pitcairn");
                countries_nzpost.Add("PL", "Poland");
                countries_nzpost.Add("PT", "Portugal");
                countries_nzpost.Add("PR", "Puerto Rico");
                countries_nzpost.Add("QA", "Qatar");
                countries_nzpost.Add("RE", "Reunion");
                countries_nzpost.Add("RO", "Romania");
                countries_nzpost.Add("RU", "Russian Federation");
                countries_nzpost.Add("RW", "Rwanda");
                countries_nzpost.Add("KN", "Saint Kitts and Nevis");
                countries_nzpost.Add("LC", "Saint Lucia");
                // Prefixes vary across entries, for example "Saint-Martin", "Saint Lucia", "St
                // Barthelemy" and "St. Helena". Because matching is exact, each name passes the
                // value check only in the form stored, and "Saint Helena" returns an empty string.
                countries_nzpost.Add("MF", "Saint-Martin");
                countries_nzpost.Add("WS", "Samoa (Independent)");
                countries_nzpost.Add("SM", "San Marino");
                countries_nzpost.Add("ST", "Sao Tome and Principe");
                countries_nzpost.Add("SA", "Saudi Arabia");
                countries_nzpost.Add("SN", "Senegal");
                countries_nzpost.Add("RS", "Serbia");
                // "CS" coexists with the separate "RS" and "ME" entries, so three codes cover the
                // two countries and their combined name, and each code returns its own text.
                countries_nzpost.Add("CS", "Serbia and Montenegro");
                countries_nzpost.Add("SC", "Seychelles");
                countries_nzpost.Add("SL", "Sierra Leone");
                countries_nzpost.Add("SG", "Singapore");
                countries_nzpost.Add("SK", "Slovakia");
                countries_nzpost.Add("SI", "Slovenia");
                countries_nzpost.Add("SB", "Solomon Islands");
                countries_nzpost.Add("SO", "Somalia");
                countries_nzpost.Add("ZA", "South Africa");
                countries_nzpost.Add("GS", "South Georgia");
                countries_nzpost.Add("KR", "South Korea");
                countries_nzpost.Add("ES", "Spain");
                countries_nzpost.Add("LK", "Sri Lanka");
                countries_nzpost.Add("BL", "St Barthelemy");
                countries_nzpost.Add("XE", "St Eustatius");
                countries_nzpost.Add("VC", "St Vincent and Grenadines");
                countries_nzpost.Add("SH", "St. Helena");
                countries_nzpost.Add("PM", "St. Pierre And Miquelon");
                countries_nzpost.Add("SD", "Sudan");
                countries_nzpost.Add("SR", "Suriname");
                countries_nzpost.Add("SJ", "Svalbard and Jan Mayen Is.");
                countries_nzpost.Add("SZ", "Swaziland");
                countries_nzpost.Add("SE", "Sweden");
                countries_nzpost.Add("CH", "Switzerland");
                countries_nzpost.Add("SY", "Syrian Arab Republic");
                countries_nzpost.Add("TW", "Taiwan");
                countries_nzpost.Add("TJ", "Tajikistan");
                countries_nzpost.Add("TZ", "Tanzania");
                countries_nzpost.Add("TH", "Thailand");
                countries_nzpost.Add("TL", "Timor Leste");
                countries_nzpost.Add("TG", "Togo");
                countries_nzpost.Add("TK", "Tokelau");
                countries_nzpost.Add("TO", "Tonga");
                countries_nzpost.Add("TT", "Trinidad and Tobago");
                countries_nzpost.Add("TN", "Tunisia");
                countries_nzpost.Add("TR", "Turkey");
                countries_nzpost.Add("TM", "Turkmenistan");
                countries_nzpost.Add("TC", "Turks and Caicos Islands");
                countries_nzpost.Add("TV", "Tuvalu");
                countries_nzpost.Add("UG", "Uganda");
                countries_nzpost.Add("UA", "Ukraine");
                countries_nzpost.Add("AE", "United Arab Emirates");
                countries_nzpost.Add("GB", "United Kingdom");
                // As in the general table, "GB" and "UK" share one name.
                countries_nzpost.Add("UK", "United Kingdom");
                countries_nzpost.Add("US", "United States");
                // Lower-case words and the trailing "isl." are part of the stored name. Only this
                // exact text passes the value check, and the general table's longer upper-case
                // form misses here.
                countries_nzpost.Add("UM", "United States minor outlying isl.");
                countries_nzpost.Add("UY", "Uruguay");
                countries_nzpost.Add("UZ", "Uzbekistan");
                countries_nzpost.Add("VU", "Vanuatu");
                countries_nzpost.Add("VE", "Venezuela");
                countries_nzpost.Add("VN", "Vietnam");
                countries_nzpost.Add("VG", "Virgin Islands, British");
                countries_nzpost.Add("VI", "Virgin Islands, U.S.");
                countries_nzpost.Add("WK", "Wake Island");
                countries_nzpost.Add("WF", "Wallis and Futuna");
                countries_nzpost.Add("EH", "Western Sahara");
                countries_nzpost.Add("YE", "Yemen");
                countries_nzpost.Add("ZM", "Zambia");
                countries_nzpost.Add("ZW", "Zimbabwe");
            }


            // The key lookup is case-sensitive and expects upper-case codes.
            if (countries_nzpost.ContainsKey(code))
            {
                // As in the general method, a hit always yields a non-empty name. For example,
                // "KO" gives "Kosovo" here but an empty string from CountryName.
                return countries_nzpost[code];
            }

            // A carrier name that is already stored passes straight through. A name spelled the
            // general table's way, such as "NEW ZEALAND", does not match and returns an empty
            // string.
            if (countries_nzpost.ContainsValue(code))
            {
                // Returning the input keeps repeated calls stable: passing this method's own
                // result back in gives the same name again. This holds only within this method,
                // not across the two.
                return code;
            }

            // Misses include "nz", "XX" and general-table names such as "UNITED KINGDOM", which
            // this table stores as "United Kingdom".
            return string.Empty;

        }






    }
}
