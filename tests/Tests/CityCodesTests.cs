using System;
using System.IO;
using System.Text;
using Xunit;

namespace Tests
{
    public class CityCodesTests
    {
        /// <summary>
        /// Writes the text as ASCII followed by a zero byte, so each string takes its length plus
        /// one byte.
        /// </summary>
        private static void Str(Stream s, string text)
        {
            byte[] b = Encoding.ASCII.GetBytes(text);
            s.Write(b, 0, b.Length);
            s.WriteByte(0);
        }

        /// <summary>
        /// Two bytes, low byte first: 0x0102 is written as 02 01.
        /// </summary>
        private static void Ushort(Stream s, int v) { s.WriteByte((byte)v); s.WriteByte((byte)(v >> 8)); }

        /// <summary>
        /// Countries "Zland" (1) and "Aland" (2); states Zb, Za of country 1 and Ax of country 2.
        /// Aland's city comes first, padded so that Zland's first city starts at 29899, its
        /// offset in CountryList's table.
        /// </summary>
        private static string AccuWeatherFile()
        {
            string path = Path.GetTempFileName();
            using (var s = new FileStream(path, FileMode.Create))
            {
                // Country names end with an empty string. Codes follow file order, so Zland is 1
                // and Aland is 2, though loading sorts them by name.
                Str(s, "Zland"); Str(s, "Aland"); Str(s, "");
                // Each state is its country's code followed by its name; a code of 0 ends the
                // states.
                Ushort(s, 1); Str(s, "Zb");
                Ushort(s, 1); Str(s, "Za");
                Ushort(s, 2); Str(s, "Ax");
                Ushort(s, 0);
                string code = "C3";
                // This city belongs to state 3, Ax. s.Position is read after the state id is
                // written, and the 2 covers the zero ends of the padding and of the code. So the
                // code's zero is the byte just before 29899.
                Ushort(s, 3); Str(s, new string('p', (int)(29899 - s.Position - 2 - code.Length))); Str(s, code);
                Assert.Equal(29899, s.Position);
                // Cities are a state id, a name and a code. State ids count the states in file
                // order from 1, so 1 is Zb and 2 is Za.
                Ushort(s, 1); Str(s, "Yorb"); Str(s, "C1");
                Ushort(s, 2); Str(s, "Bay"); Str(s, "C2");
                Ushort(s, 1); Str(s, "Arb"); Str(s, "C4");
                // A state id of 0 and an empty name end the cities.
                Ushort(s, 0); Str(s, "");
            }
            return path;
        }

        [Fact]
        public void AccuWeatherLoadDataReadsSortedCountriesStatesAndCities()
        {
            var list = new AccuWeatherLocationCodes.CountryList(AccuWeatherFile());
            list.LoadData();
            Assert.Equal(new[] { "Aland", "Zland" }, list.Countries.ConvertAll(c => c.Name).ToArray());
            var zland = list.FindCountryByName("Zland");
            Assert.Equal(1, zland.Code);
            Assert.Equal(new[] { "Za", "Zb" }, zland.States.ConvertAll(s => s.Name).ToArray());
            var zb = zland.FindStateByName("Zb");
            Assert.Equal(new[] { "Arb", "Yorb" }, zb.Cities.ConvertAll(c => c.Name).ToArray());
            Assert.Equal("C4", zb.FindCityByName("Arb").Code);
            Assert.Equal("C2", zland.FindStateByName("Za").FindCityByName("Bay").Code);

            list.ReleaseData();
            Assert.Empty(list.Countries);
        }

        [Fact]
        public void AccuWeatherLoadsOneCountryFromItsOffset()
        {
            var list = new AccuWeatherLocationCodes.CountryList(AccuWeatherFile());
            list.LoadCountries();
            Assert.Equal(new[] { "Aland", "Zland" }, list.Countries.ConvertAll(c => c.Name).ToArray());
            var zland = list.FindCountryByName("Zland");
            var progress = 0;
            list.LoadCitiesProgressProc = (current, total) => progress++;
            // Only Zland is read, starting at its offset. The last assert checks that Aland's
            // states stay unloaded.
            list.LoadStatesAndCities(zland);
            Assert.Equal(new[] { "Za", "Zb" }, zland.States.ConvertAll(s => s.Name).ToArray());
            Assert.Equal(new[] { "Arb", "Yorb" }, zland.FindStateByID(1).Cities.ConvertAll(c => c.Name).ToArray());
            Assert.Equal(4, progress);
            Assert.Empty(list.FindCountryByName("Aland").States);
        }

        [Fact]
        public void GismeteoReadsCountriesAndPaddedCityCodes()
        {
            string path = Path.GetTempFileName();
            using (var s = new FileStream(path, FileMode.Create))
            {
                Ushort(s, 0); Str(s, "Norway");
                Ushort(s, 0); Str(s, "Zimbabwe");
                // The test expects this entry to end the country list and not be counted: the
                // count is 2.
                Ushort(s, 0); Str(s, "ities>");
                // A city is its country's index, a 4-byte little-endian code and a name. Codes
                // read back padded to five digits: 42 gives "00042", and 123456 stays as it is.
                Ushort(s, 0); s.Write(BitConverter.GetBytes(42u), 0, 4); Str(s, "Oslo");
                Ushort(s, 1); s.Write(BitConverter.GetBytes(123456u), 0, 4); Str(s, "Masvingo");
                Ushort(s, 1); s.Write(BitConverter.GetBytes(7u), 0, 4); Str(s, "After");
            }
            var countries = new GismeteoCityCodes.Countries(path);
            Assert.Equal(2, countries.GetCountriesCount());
            Assert.Equal("00042", countries.GetCountry("Norway").GetCity("Oslo").Code);
            var zimbabwe = countries.GetCountry(1);
            Assert.Equal(1, zimbabwe.GetCitiesCount());
            Assert.Equal("123456", zimbabwe.GetCity(0).Code);
            // The test expects the last record not to be read as a city, so Zimbabwe keeps one
            // city.
            Assert.Null(zimbabwe.GetCity("After"));
            Assert.Null(countries.GetCountry("Mars"));
        }
    }
}
