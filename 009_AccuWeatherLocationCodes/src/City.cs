/*
 * Pairs a city name with its code string; both can be changed after construction.
 */
namespace AccuWeatherLocationCodes {
    public class City {
        private string _name;
        public string Name {
            get { return _name; }
            set { _name = value; }
        }

        private string _code;
        public string Code {
            get { return _code; }
            set { _code = value; }
        }

        public City(string name, string code) {
            Name = name;
            Code = code;
        }
    }
}
