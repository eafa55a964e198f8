/*
 * Holds one state's name, its file-wide ID and its cities in insertion order, with a lookup by
 * exact name.
 */
using System.Collections.Generic;

namespace AccuWeatherLocationCodes {
    public class State {
        private ushort _id;
        public ushort ID
        {
            get { return _id; }
            set { _id = value; }
        }

        private string _name;
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// Returned directly, so CountryList sorts and clears it in place.
        /// </summary>
        private List<City> _cities = new List<City>();
        public List<City> Cities
        {
            get { return _cities; }
        }

        public State(string name, ushort id) {
            Name = name;
            ID = id;
        }

        /// <summary>
        /// No duplicate check: the same name can be added twice, and FindCityByName then returns
        /// the first.
        /// </summary>
        public City AddCity(string name, string code) {
            City city = new City(name, code);
            _cities.Add(city);
            return city;
        }

        public City FindCityByName(string name) {
            foreach (City c in _cities) {
                if (c.Name == name) { return c; }
            }
            return null;
        }
    }
}
