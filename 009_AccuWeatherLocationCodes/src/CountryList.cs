/*
 * Reads a binary location file into a tree of countries, states and cities. The file holds
 * zero-terminated country names, then state records tagged with a country number, then city
 * records tagged with a state ID and carrying a code. LoadData reads the whole file. LoadCountries
 * reads only the names, and LoadStatesAndCities later fills one country on demand, seeking to that
 * country's offset in _shifts. Countries and states are numbered from 1 in file order, and those
 * numbers, not list positions, link the records after sorting.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace AccuWeatherLocationCodes {
    public class CountryList
    {
        /// <summary>
        /// Receives the bytes read since the country's city offset and the total that
        /// GetTotalBytesForCities computes; it is called before each city record in
        /// LoadStatesAndCities.
        /// </summary>
        public delegate void LoadCitiesProgress(long currentByte, long totalBytes);
        /// <summary>
        /// Optional: while it is null, no progress is reported.
        /// </summary>
        public LoadCitiesProgress LoadCitiesProgressProc;

        private string _filename;
        public string Filename
        {
            get { return _filename; }
            set { _filename = value; }
        }

        private List<Country> _countries = new List<Country>();

        /// <summary>
        /// Maps a country code to the file offset of that country's first city record;
        /// LoadStatesAndCities seeks to it, and its indexer throws for a missing code.
        /// </summary>
        private Dictionary<ushort, long> _shifts = new Dictionary<ushort, long>();

        /// <summary>
        /// Only the offset table is filled here; no file is opened until a Load method runs.
        /// </summary>
        public CountryList(string filename) {
            Filename = filename;
            FillShift();
        }

        /// <summary>
        /// Empties cities, then states, then countries, so a later load starts fresh; _shifts is
        /// kept. The lists handed out by States and Cities are the same objects, so anyone holding
        /// them sees them emptied too.
        /// </summary>
        public void ReleaseData() {
            foreach (Country country in _countries) {
                foreach (State state in country.States) {
                    state.Cities.Clear();
                }
                country.States.Clear();
            }
            _countries.Clear();
        }

        /// <summary>
        /// Reads up to a zero byte or the end of the stream (ReadByte gives -1) and turns each byte
        /// into the char with the same value, so 65 becomes 'A'. The terminator is consumed. A
        /// leading zero or an exhausted stream yields "", which the loaders treat as the end of a
        /// section.
        /// </summary>
        public static string ReadString(FileStream fstream) {
            string s = "";
            for (int c = fstream.ReadByte(); c > 0; c = fstream.ReadByte()) {
                s += (char)c;
            }
            return s;
        }

        /// <summary>
        /// Little-endian, low byte first: the bytes 0x2C, 0x01 give 44 + 1 * 256 = 300.
        /// </summary>
        public static ushort ReadUshort(FileStream fstream) {
            ushort r = 0;
            r += (ushort)fstream.ReadByte();
            r += (ushort)(fstream.ReadByte() * 256);
            return r;
        }

        /// <summary>
        /// Loads every country, state and city in one pass, then sorts them all by name. What was
        /// loaded before is released first.
        /// </summary>
        public void LoadData() {
            // Clearing first keeps repeated calls from appending duplicate countries.
            ReleaseData();
            FileStream fstream = new FileStream(Filename, FileMode.Open);

            // Countries are numbered 1, 2, 3 in file order; state records refer to them by that
            // number.
            ushort countryIndex = 1;
            while (true) {
                string country = ReadString(fstream);
                // An empty name, a lone zero byte, ends the country section.
                if (country == "") { break; }
                AddCountry(country, countryIndex++);
            }

            // State IDs run from 1 across the whole file, not per country, so a city record can
            // name its state without naming the country.
            ushort stateIndex = 1;
            while (true) {
                ushort countryIndex1 = ReadUshort(fstream);
                // A country number of 0 ends the state section.
                if (countryIndex1 == 0) {
                    break;
                }

                string state = ReadString(fstream);
                // Subtracting 1 indexes the right country only while _countries is still in file
                // order; number 1 maps to _countries[0]. Sort runs only after all records are
                // read.
                _countries[countryIndex1 - 1].AddState(state, stateIndex++);
            }

            while (fstream.CanRead) {
                // A city record is a ushort state ID, a zero-terminated name and a zero-terminated
                // code; an empty name ends the section.
                ushort stateIndex1 = ReadUshort(fstream);

                string city = ReadString(fstream);
                if (city == "") { break; }
                // Looked up only to key _shifts by the country that owns this state.
                Country country = FindCountryByStateId(stateIndex1);

                if (!_shifts.ContainsKey(country.Code)) {
                    // Position is now past the 2 ID bytes, the name and its zero, so subtracting 3
                    // and the name length gives the record start. For "Oslo" read from offset
                    // 1000, Position is 1007, and 1007 - 3 - 4 = 1000. Only codes not yet in the
                    // table, which FillShift fills for 1 to 221, get an entry.
                    _shifts.Add(country.Code, fstream.Position - 3 - city.Length);
                }

                string cityCode = ReadString(fstream);
                // The list-wide FindStateByID searches every country, so city records need not be
                // grouped by country.
                FindStateByID(stateIndex1).AddCity(city, cityCode);
            }

            fstream.Close();

            // Sorting changes list order only; Code and ID keep their file numbers.
            Sort();
        }

        public void LoadCountries() {
            // Returns at once if countries are already present, whether from an earlier call or
            // from LoadData.
            if (_countries.Count != 0) { return; }
            FileStream fstream = new FileStream(Filename, FileMode.Open);

            ushort countryIndex = 1;
            while (true) {
                string country = ReadString(fstream);
                if (country == "") { break; }
                AddCountry(country, countryIndex++);
            }            

            fstream.Close();

            // Only names are sorted; each Country keeps its file number as Code, which
            // LoadStatesAndCities matches against.
            coountryComparer cComparer = new coountryComparer();
            _countries.Sort(cComparer);
        }

        public void LoadStatesAndCities(Country country) {
            // Skipped once the country has states, so a country with no states in the file is read
            // again on every call. country.Code must be a key in _shifts.
            if (country.States.Count != 0) { return; }

            FileStream fstream = new FileStream(Filename, FileMode.Open);

            // Пропускаем все страны
            while (true) {
                string countryName = ReadString(fstream);
                if (countryName == "") { break; }
            }

            // Собираем индексы стран интересующих нас штатов
            ushort stateIndex = 1;
            List<ushort> indexes = new List<ushort>();

            // Every state record advances stateIndex, so the IDs match those LoadData assigns, but
            // only states of this country are added.
            while (true) {
                ushort countryIndex = ReadUshort(fstream);
                if (countryIndex == 0) {
                    break;
                }

                string state = ReadString(fstream);
                if (countryIndex == country.Code) {
                    country.AddState(state, stateIndex);
                    indexes.Add(stateIndex);
                }
                stateIndex++;
            }

            stateComparer sComparer = new stateComparer();
            // Sorting before the cities are read is fine, because the lookups below go by ID, not
            // by position.
            country.States.Sort(sComparer);

            // Jumps straight to the stored offset instead of reading through the cities of earlier
            // countries.
            long pos = _shifts[country.Code];
            fstream.Seek(pos, SeekOrigin.Begin);

            long totalBytes = GetTotalBytesForCities(country);

            while (fstream.CanRead) {
                if (LoadCitiesProgressProc != null) {
                    // The first report is 0, since nothing past pos has been read yet.
                    LoadCitiesProgressProc(fstream.Position - pos, totalBytes);
                }

                ushort stateIndex1 = ReadUshort(fstream);

                string city = ReadString(fstream);
                // The loop ends at the empty name that closes the whole city section, so records
                // after this country's run are still read.
                if (city == "") { break; }

                string cityCode = ReadString(fstream);

                State s = country.FindStateByID(stateIndex1);
                // A record whose state ID belongs to another country finds no match here and is
                // dropped.
                if (s != null) {
                    s.AddCity(city, cityCode);
                }
            }

            cityComparer cComparer = new cityComparer();
            // Each state's cities are sorted by name, as Sort does in LoadData.
            foreach (State s in country.States) {
                s.Cities.Sort(cComparer);
            }

            fstream.Close();
        }

        public List<Country> Countries {
            get { return _countries; }
        }

        /// <summary>
        /// Appends without a duplicate check; the caller supplies the number.
        /// </summary>
        public Country AddCountry(string name, ushort code) {
            Country country = new Country(name, code);
            _countries.Add(country);
            return country;
        }

        /// <summary>
        /// Linear search by case-sensitive ordinal ==; returns the first match or null.
        /// </summary>
        public Country FindCountryByName(string name) {
            foreach (Country d in _countries) {
                if (d.Name == name) { return d; }
            }
            return null;
        }

        /// <summary>
        /// Asks each country in list order and returns the first state with that ID, or null.
        /// </summary>
        public State FindStateByID(ushort id) {
            foreach (Country d in _countries) {
                State s = d.FindStateByID(id);
                if (s != null) { return s; }
            }
            return null;
        }

        /// <summary>
        /// Sorts all three levels by name with string.Compare, which uses the current culture and
        /// puts a null name first.
        /// </summary>
        private void Sort() {
            coountryComparer cComparer = new coountryComparer();
            _countries.Sort(cComparer);

            stateComparer sComparer = new stateComparer();
            foreach (Country country in _countries) {
                country.States.Sort(sComparer);
                
                cityComparer cComparer2 = new cityComparer();
                foreach (State state in country.States) {
                    state.Cities.Sort(cComparer2);
                }
            }
        }

        /// <summary>
        /// Returns null when no loaded country holds the state ID.
        /// </summary>
        private Country FindCountryByStateId(ushort stateId) {
            foreach (Country country in _countries) {
                if (country.FindStateByID(stateId) != null) { return country; }
            }
            return null;
        }

        private class coountryComparer : IComparer<Country> {
            #region IComparer<Country> Members

            public int Compare(Country x, Country y) {
                return string.Compare(x.Name, y.Name);
            }

            #endregion
        }

        private class stateComparer : IComparer<State> {
            #region IComparer<State> Members

            public int Compare(State x, State y) {
                return string.Compare(x.Name, y.Name);
            }

            #endregion
        }

        private class cityComparer : IComparer<City> {
            #region IComparer<City> Members

            public int Compare(City x, City y) {
                return string.Compare(x.Name, y.Name);
            }

            #endregion
        }

        /// <summary>
        /// Returns the largest known offset beyond this country's offset, minus its own offset. For
        /// example, with pos 29899 and a largest offset of 589620, the result is 559721. The
        /// country with the largest offset counts to the end of the file.
        /// </summary>
        private long GetTotalBytesForCities(Country country) {
            long pos = _shifts[country.Code];

            // Declared nullable but starts at 0, so .Value below always has a value; only offsets
            // larger than pos can raise it.
            long? max = 0;
            foreach (long tmp in _shifts.Values) {
                if (tmp - pos > 0) {
                    if (tmp > max) {
                        max = tmp;
                    }
                }
            }

            return (max.Value > 0 ? max.Value : new FileInfo(Filename).Length) - pos;
        }

        /// <summary>
        /// Fixed table of country code to seek offset, one entry each for codes 1 to 221; the
        /// offsets must agree with the file that LoadStatesAndCities reads. Clear comes first
        /// because Dictionary.Add throws on a key already present.
        /// </summary>
        private void FillShift() {
            _shifts.Clear();
            _shifts.Add(1, 29899);
            _shifts.Add(2, 61707);
            _shifts.Add(3, 126835);
            _shifts.Add(4, 133448);
            _shifts.Add(5, 140444);
            _shifts.Add(6, 168772);
            _shifts.Add(7, 194693);
            _shifts.Add(8, 195522);
            _shifts.Add(9, 196810);
            _shifts.Add(10, 197521);
            _shifts.Add(11, 236243);
            _shifts.Add(12, 241625);
            _shifts.Add(13, 245061);
            _shifts.Add(14, 251189);
            _shifts.Add(15, 265871);
            _shifts.Add(16, 267427);
            _shifts.Add(17, 268217);
            _shifts.Add(18, 279120);
            _shifts.Add(19, 294124);
            _shifts.Add(20, 295038);
            _shifts.Add(21, 300773);
            _shifts.Add(22, 306072);
            _shifts.Add(23, 312481);
            _shifts.Add(24, 324353);
            _shifts.Add(25, 324544);
            _shifts.Add(26, 337149);
            _shifts.Add(27, 348283);
            _shifts.Add(28, 348640);
            _shifts.Add(29, 354357);
            _shifts.Add(30, 391661);
            _shifts.Add(31, 396712);
            _shifts.Add(32, 397035);
            _shifts.Add(33, 398814);
            _shifts.Add(34, 399108);
            _shifts.Add(35, 399327);
            _shifts.Add(36, 400703);
            _shifts.Add(37, 411967);
            _shifts.Add(38, 412848);
            _shifts.Add(39, 414495);
            _shifts.Add(40, 418011);
            _shifts.Add(41, 418475);
            _shifts.Add(42, 419291);
            _shifts.Add(43, 424647);
            _shifts.Add(44, 428272);
            _shifts.Add(45, 437594);
            _shifts.Add(46, 440023);
            _shifts.Add(47, 441011);
            _shifts.Add(48, 449019);
            _shifts.Add(49, 451440);
            _shifts.Add(50, 451604);
            _shifts.Add(51, 452853);
            _shifts.Add(52, 453483);
            _shifts.Add(53, 455741);
            _shifts.Add(54, 457259);
            _shifts.Add(55, 458391);
            _shifts.Add(56, 458951);
            _shifts.Add(57, 459805);
            _shifts.Add(58, 460458);
            _shifts.Add(59, 460545);
            _shifts.Add(60, 461811);
            _shifts.Add(61, 464422);
            _shifts.Add(62, 478326);
            _shifts.Add(63, 479486);
            _shifts.Add(64, 481680);
            _shifts.Add(65, 482406);
            _shifts.Add(66, 484525);
            _shifts.Add(67, 484690);
            _shifts.Add(68, 488251);
            _shifts.Add(69, 488948);
            _shifts.Add(70, 490304);
            _shifts.Add(71, 490967);
            _shifts.Add(72, 492045);
            _shifts.Add(73, 493221);
            _shifts.Add(74, 495904);
            _shifts.Add(75, 504679);
            _shifts.Add(76, 509816);
            _shifts.Add(77, 510520);
            _shifts.Add(78, 511563);
            _shifts.Add(79, 511843);
            _shifts.Add(80, 511903);
            _shifts.Add(81, 520114);
            _shifts.Add(82, 520363);
            _shifts.Add(83, 520645);
            _shifts.Add(84, 526627);
            _shifts.Add(85, 526948);
            _shifts.Add(86, 527473);
            _shifts.Add(87, 528213);
            _shifts.Add(88, 528327);
            _shifts.Add(89, 528657);
            _shifts.Add(90, 529546);
            _shifts.Add(91, 531351);
            _shifts.Add(92, 537502);
            _shifts.Add(93, 539480);
            _shifts.Add(94, 542210);
            _shifts.Add(95, 542622);
            _shifts.Add(96, 543759);
            _shifts.Add(97, 544525);
            _shifts.Add(98, 545140);
            _shifts.Add(99, 546052);
            _shifts.Add(100, 546518);
            _shifts.Add(101, 547800);
            _shifts.Add(102, 547966);
            _shifts.Add(103, 548317);
            _shifts.Add(104, 548859);
            _shifts.Add(105, 549878);
            _shifts.Add(106, 550212);
            _shifts.Add(107, 550576);
            _shifts.Add(108, 551089);
            _shifts.Add(109, 551316);
            _shifts.Add(110, 551807);
            _shifts.Add(111, 552110);
            _shifts.Add(112, 552243);
            _shifts.Add(113, 552830);
            _shifts.Add(114, 553526);
            _shifts.Add(115, 554397);
            _shifts.Add(116, 557374);
            _shifts.Add(117, 557985);
            _shifts.Add(118, 558871);
            _shifts.Add(119, 560595);
            _shifts.Add(120, 560709);
            _shifts.Add(121, 561157);
            _shifts.Add(122, 561885);
            _shifts.Add(123, 562007);
            _shifts.Add(124, 562251);
            _shifts.Add(125, 562690);
            _shifts.Add(126, 562949);
            _shifts.Add(127, 563824);
            _shifts.Add(128, 563861);
            _shifts.Add(129, 564349);
            _shifts.Add(130, 564913);
            _shifts.Add(131, 565762);
            _shifts.Add(132, 566417);
            _shifts.Add(133, 567180);
            _shifts.Add(134, 567393);
            _shifts.Add(135, 567635);
            _shifts.Add(136, 568257);
            _shifts.Add(137, 570532);
            _shifts.Add(138, 570729);
            _shifts.Add(139, 571410);
            _shifts.Add(140, 571712);
            _shifts.Add(141, 571886);
            _shifts.Add(142, 572195);
            _shifts.Add(143, 572623);
            _shifts.Add(144, 573787);
            _shifts.Add(145, 574102);
            _shifts.Add(146, 574475);
            _shifts.Add(147, 576377);
            _shifts.Add(148, 576776);
            _shifts.Add(149, 577060);
            _shifts.Add(150, 577206);
            _shifts.Add(151, 577760);
            _shifts.Add(152, 577797);
            _shifts.Add(153, 578581);
            _shifts.Add(154, 578745);
            _shifts.Add(155, 578803);
            _shifts.Add(156, 579463);
            _shifts.Add(157, 579763);
            _shifts.Add(158, 580082);
            _shifts.Add(159, 581743);
            _shifts.Add(160, 581844);
            _shifts.Add(161, 582189);
            _shifts.Add(162, 582257);
            _shifts.Add(163, 582492);
            _shifts.Add(164, 582558);
            _shifts.Add(165, 582645);
            _shifts.Add(166, 583519);
            _shifts.Add(167, 583859);
            _shifts.Add(168, 584126);
            _shifts.Add(169, 584948);
            _shifts.Add(170, 584975);
            _shifts.Add(171, 585085);
            _shifts.Add(172, 585213);
            _shifts.Add(173, 585378);
            _shifts.Add(174, 585411);
            _shifts.Add(175, 585531);
            _shifts.Add(176, 585745);
            _shifts.Add(177, 585852);
            _shifts.Add(178, 585931);
            _shifts.Add(179, 586069);
            _shifts.Add(180, 586129);
            _shifts.Add(181, 586514);
            _shifts.Add(182, 586539);
            _shifts.Add(183, 586603);
            _shifts.Add(184, 586665);
            _shifts.Add(185, 586889);
            _shifts.Add(186, 586959);
            _shifts.Add(187, 587070);
            _shifts.Add(188, 587241);
            _shifts.Add(189, 587315);
            _shifts.Add(190, 587687);
            _shifts.Add(191, 587739);
            _shifts.Add(192, 587855);
            _shifts.Add(193, 587888);
            _shifts.Add(194, 588119);
            _shifts.Add(195, 588200);
            _shifts.Add(196, 588258);
            _shifts.Add(197, 588314);
            _shifts.Add(198, 588433);
            _shifts.Add(199, 588612);
            _shifts.Add(200, 588647);
            _shifts.Add(201, 588795);
            _shifts.Add(202, 588859);
            _shifts.Add(203, 588884);
            _shifts.Add(204, 588938);
            _shifts.Add(205, 589004);
            _shifts.Add(206, 589041);
            _shifts.Add(207, 589105);
            _shifts.Add(208, 589160);
            _shifts.Add(209, 589185);
            _shifts.Add(210, 589214);
            _shifts.Add(211, 589251);
            _shifts.Add(212, 589286);
            _shifts.Add(213, 589317);
            _shifts.Add(214, 589348);
            _shifts.Add(215, 589418);
            _shifts.Add(216, 589443);
            _shifts.Add(217, 589478);
            _shifts.Add(218, 589519);
            _shifts.Add(219, 589546);
            _shifts.Add(220, 589583);
            _shifts.Add(221, 589620);

        }
    }
}
