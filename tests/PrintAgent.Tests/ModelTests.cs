/*
 * Pins how Contact and Address turn into label text: upper-cased multi-line delivery labels for
 * NZ, AU and other countries, plus the one-line, return-address and international forms. Also
 * covers GeoHelper's country-name lookups, AsyncObservableCollection raising its event from
 * another thread, and PrintQueue's print-speed figure. The two helpers return a fresh Contact on
 * every call, so tests can change one in place without affecting the others.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using PRINETOR.Freight.Model;
using PRINETOR.Freight.Model.Geo;
using PRINETOR.Freight.Model.Printing;
using PRINETOR.Print.Model;
using Xunit;

namespace AgentTests
{
    public class ModelTests
    {
        /// <summary>
        /// Every label line, the last included, ends with Environment.NewLine, so Lines("A", "B")
        /// gives "A" + NewLine + "B" + NewLine.
        /// </summary>
        static string Lines(params string[] lines) => string.Join(Environment.NewLine, lines) + Environment.NewLine;

        /// <summary>
        /// CountryCode is left unset. An Address without a code reports New Zealand, as the
        /// country-name test shows, so these contacts get the NZ layouts.
        /// </summary>
        static Contact NzContact(string suburb = "Ponsonby", string city = "Auckland") => new Contact
        {
            Name = "Acme Ltd",
            Address = new Address { StreetNo = "12", StreetName = "Main St", Suburb = suburb, City = city, PostCode = "1011" }
        };

        static Contact GbContact() => new Contact
        {
            Name = "Acme Ltd",
            Address = new Address { StreetNo = "1", StreetName = "High St", Suburb = "Camden", City = "London", PostCode = "nw1", CountryCode = "GB" }
        };

        [Fact]
        public void NzLabels_KeepSuburbAndCityApart_OrOnOneLine_WhenShortSameOrLong()
        {
            // In the short NZ label, suburb and city take separate lines. The postcode variant
            // appends the postcode to the city line only.
            Assert.Equal(Lines("ACME LTD", "12 MAIN ST", "PONSONBY", "AUCKLAND"), NzContact().Label_DeliveryAddress);
            Assert.Equal(Lines("ACME LTD", "12 MAIN ST", "PONSONBY", "AUCKLAND 1011"), NzContact().Label_DeliveryAddress_WithPostCode);

            // When the suburb equals the city, the suburb line is dropped rather than repeated.
            Assert.Equal(Lines("ACME LTD", "12 MAIN ST", "AUCKLAND"), NzContact("Auckland").Label_DeliveryAddress);
            Assert.Equal(Lines("ACME LTD", "12 MAIN ST", "AUCKLAND 1011"), NzContact("Auckland").Label_DeliveryAddress_WithPostCode);

            var longAddress = NzContact();
            longAddress.ContactPerson = "Jo";
            longAddress.Address.BuildingName = "Tower B";
            // With an attention line and a building name added, suburb and city share one line,
            // joined by ", ", and the postcode still goes at the end of it.
            Assert.Equal(Lines("ACME LTD", "ATTN: JO", "TOWER B", "12 MAIN ST", "PONSONBY, AUCKLAND"), longAddress.Label_DeliveryAddress);
            Assert.Equal(Lines("ACME LTD", "ATTN: JO", "TOWER B", "12 MAIN ST", "PONSONBY, AUCKLAND 1011"), longAddress.Label_DeliveryAddress_WithPostCode);

            // A null suburb gives the same result as a suburb equal to the city.
            Assert.Equal(Lines("ACME LTD", "12 MAIN ST", "AUCKLAND"), NzContact(suburb: null).Label_DeliveryAddress);
            Assert.Equal(Lines("ACME LTD", "12 MAIN ST", "AUCKLAND 1011"), NzContact(suburb: null).Label_DeliveryAddress_WithPostCode);
        }

        [Fact]
        public void AttentionLine_TakesContactAndPhone_DropsContactThatRepeatsTheName()
        {
            var contact = NzContact();
            // The contact person is trimmed and upper-cased, and the phone number follows it in
            // parentheses.
            contact.ContactPerson = " jo ";
            contact.PhoneNumber = "021 555";
            Assert.Contains(Lines("ACME LTD", "ATTN: JO (021 555)"), contact.Label_DeliveryAddress);

            // A contact person matching the name, ignoring case, is left out of the label and the
            // phone goes on a "PH:" line instead. The stored ContactPerson itself is not changed.
            contact.ContactPerson = "Acme Ltd";
            Assert.Contains(Lines("ACME LTD", "PH: 021 555", "12 MAIN ST"), contact.Label_DeliveryAddress);
            Assert.Equal("Acme Ltd", contact.ContactPerson);

            // With no phone and a contact that repeats the name, no attention or phone line is
            // written at all.
            contact.PhoneNumber = null;
            Assert.Equal(Lines("ACME LTD", "12 MAIN ST", "PONSONBY", "AUCKLAND"), contact.Label_DeliveryAddress);
        }

        [Fact]
        public void NonNzAndAuLabels_PutSuburbCityPostcodeOnOneLine_CountryOnlyOutsideAu()
        {
            // Outside NZ the suburb keeps its case, while the city and postcode are upper-cased
            // ("nw1" becomes "NW1"). The country name gets a line of its own.
            Assert.Equal(Lines("ACME LTD", "1 HIGH ST", "Camden, LONDON NW1", "UNITED KINGDOM"), GbContact().Label_DeliveryAddress);
            // Outside AU the AU label is the general one.
            Assert.Equal(GbContact().Label_DeliveryAddress, GbContact().Label_DeliveryAddress_AU);

            var au = new Contact
            {
                Name = "Acme Pty",
                PhoneNumber = "02 9999",
                Address = new Address { StreetAddress = "5 George St", Suburb = "Surry Hills", City = "Sydney", PostCode = "2010", CountryCode = "AU" }
            };
            // The AU label omits the country line, whereas the general label for the same contact
            // ends with AUSTRALIA.
            Assert.Equal(Lines("ACME PTY", "PH: 02 9999", "5 GEORGE ST", "Surry Hills, SYDNEY 2010"), au.Label_DeliveryAddress_AU);
            Assert.EndsWith(Lines("AUSTRALIA"), au.Label_DeliveryAddress);
        }

        [Fact]
        public void OneLineReturnAndInternationalForms()
        {
            var nz = NzContact();
            nz.Address.BuildingName = "Tower B";
            // Label_1Line joins its parts with bare commas. The postcode variant uses ", " and
            // adds the postcode as a last part.
            Assert.Equal("ACME LTD,TOWER B,12 MAIN ST,PONSONBY,AUCKLAND", nz.Label_1Line);
            Assert.Equal("ACME LTD, TOWER B, 12 MAIN ST, PONSONBY, AUCKLAND, 1011", nz.Label_1Line_With_Postcode);
            // A missing suburb and city still leave their separators, which is why the string ends
            // in two commas. A StreetAddress set directly also fills the street part.
            Assert.Equal("ACME LTD,12 MAIN ST,,", new Contact { Name = "Acme Ltd", Address = new Address { StreetAddress = "12 Main St" } }.Label_1Line);

            // ReturnAddressFormat separates its lines with "\n", not Environment.NewLine, has no
            // trailing newline, and ends an NZ address with the code NZ.
            Assert.Equal("ACME LTD, TOWER B\n12 MAIN ST, PONSONBY\nAUCKLAND, NZ", nz.ReturnAddressFormat);
            // When the suburb matches the city or is absent, the return form shrinks to two lines.
            Assert.Equal("ACME LTD\n12 MAIN ST, AUCKLAND, NZ", NzContact("Auckland").ReturnAddressFormat);
            Assert.Equal("ACME LTD\n12 MAIN ST, AUCKLAND, NZ", NzContact(suburb: null).ReturnAddressFormat);
            // For other countries the full country name follows the city and postcode, in place of
            // a code.
            Assert.Equal("ACME LTD\n1 HIGH ST, Camden, LONDON NW1, UNITED KINGDOM", GbContact().ReturnAddressFormat);

            // The international form gives the upper-cased suburb a line of its own and puts the
            // postcode after the city.
            Assert.Equal(Lines("ACME LTD", "1 HIGH ST", "CAMDEN", "LONDON NW1", "UNITED KINGDOM"), GbContact().FullAddressInternational);
            Assert.Equal(Lines("ACME LTD", "12 MAIN ST", "AUCKLAND 1011", "NEW ZEALAND"), NzContact("Auckland").FullAddressInternational);
            Assert.Equal(NzContact("Auckland").FullAddressInternational, NzContact(suburb: null).FullAddressInternational);
            var noPostCode = GbContact();
            noPostCode.Address.PostCode = null;
            // Without a postcode, the whole international form comes back as an empty string.
            Assert.Equal("", noPostCode.FullAddressInternational);
        }

        [Fact]
        public void StreetAddress_JoinsNumberAndName_UnlessTheNameHoldsTheNumber()
        {
            // StreetAddress joins number and name with a space. It does not repeat the number when
            // the name already starts with it.
            Assert.Equal("12 Main St", new Address { StreetNo = "12", StreetName = "Main St" }.StreetAddress);
            Assert.Equal("12 Main St", new Address { StreetNo = "12", StreetName = "12 Main St" }.StreetAddress);
            Assert.Equal("12", new Address { StreetNo = "12" }.StreetAddress);

            // Setting StreetAddress clears StreetNo to "" and keeps the street value exactly as
            // given.
            var address = new Address { StreetNo = "7", StreetAddress = "3 Queen St" };
            Assert.Equal("", address.StreetNo);
            Assert.Equal("3 Queen St", address.StreetAddress);
        }

        [Fact]
        public void CountryNames_FromCodeOrStoredName_EmptyOtherwise()
        {
            // CountryName accepts an upper-case code or an upper-case stored name. The match is
            // case-sensitive, so "nz" gives "", and unknown codes and null also give "".
            Assert.Equal("NEW ZEALAND", GeoHelper.CountryName("NZ"));
            Assert.Equal("NEW ZEALAND", GeoHelper.CountryName("NEW ZEALAND"));
            Assert.Equal("", GeoHelper.CountryName("nz"));
            Assert.Equal("", GeoHelper.CountryName("QQ"));
            Assert.Equal("", GeoHelper.CountryName(null));
            Assert.Equal("NEW ZEALAND", new Address().CountryName);

            // CountryName_NZPost returns mixed-case names and passes "Burkina FASO" through, yet
            // gives "" for "NEW ZEALAND" and for an empty string.
            Assert.Equal("New Zealand", GeoHelper.CountryName_NZPost("NZ"));
            Assert.Equal("Alderney", GeoHelper.CountryName_NZPost("AY"));
            Assert.Equal("Burkina FASO", GeoHelper.CountryName_NZPost("Burkina FASO"));
            Assert.Equal("", GeoHelper.CountryName_NZPost("NEW ZEALAND"));
            Assert.Equal("", GeoHelper.CountryName_NZPost(""));
        }

        [Fact]
        public async Task AsyncCollection_MadeOnAThreadWithoutContext_RaisesChangesMadeUnderOne()
        {
            // The collection is created on a thread-pool thread, which has no
            // SynchronizationContext. The Add then runs on a new thread that sets one, and must
            // neither throw nor skip the event: exactly one CollectionChanged is expected.
            var printers = await Task.Run(() => new AsyncObservableCollection<string>());
            var raised = 0;
            printers.CollectionChanged += (sender, e) => raised++;
            Exception error = null;
            var thread = new Thread(() =>
            {
                SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
                try { printers.Add("PDF"); } catch (Exception e) { error = e; }
            });
            thread.Start();
            thread.Join();

            Assert.Null(error);
            Assert.Equal(1, raised);
        }

        [Fact]
        public void PrintSpeedSecs_WholeSecondsFromQueuedToPrinted_ZeroWhileUnprinted()
        {
            // The figure is whole seconds, truncated: 7.9 s gives 7. A job not yet printed gives
            // 0. A PrintedDT earlier than CreatedDT gives a negative value, -3 here, with no
            // clamping.
            var created = new DateTime(2026, 1, 1, 10, 0, 0);
            Assert.Equal(0, new PrintQueue { CreatedDT = created }.PrintSpeedSecs);
            Assert.Equal(7, new PrintQueue { CreatedDT = created, PrintedDT = created.AddSeconds(7.9) }.PrintSpeedSecs);
            Assert.Equal(-3, new PrintQueue { CreatedDT = created, PrintedDT = created.AddSeconds(-3) }.PrintSpeedSecs);
        }
    }
}
