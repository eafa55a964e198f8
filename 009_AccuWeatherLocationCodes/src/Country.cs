/*
 * Holds a country's name, its number from the file and its states, with linear lookups by name or
 * by state ID. States stay in insertion order until a caller sorts the list that States returns.
 */
using System.Collections.Generic;

namespace AccuWeatherLocationCodes {
    public class Country {
        private string _name;
        public string Name {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// The list object is never replaced, so a caller that sorts or clears States changes this
        /// country's data.
        /// </summary>
        private List<State> _states = new List<State>();

        private ushort _code;
        public ushort Code {
            get { return _code; }
            set { _code = value; }
        }

        public Country(string name, ushort code) {
            Name = name;
            Code = code;
        }

        public List<State> States {
            get { return _states; }
        }

        public State AddState(string name, ushort id) {
            State state = new State(name, id);
            _states.Add(state);
            return state;
        }

        /// <summary>
        /// Returns the first state whose name is equal by case-sensitive ordinal ==, or null if
        /// none is.
        /// </summary>
        public State FindStateByName(string name) {
            foreach (State s in _states) {
                if (s.Name == name) { return s; }
            }
            return null;
        }

        public State FindStateByID(ushort id) {
            foreach (State s in _states) {
                if (s.ID == id) { return s; }
            }
            return null;
        }
    }
}
