using System.Collections;

namespace GismeteoCityCodes
{
	public class Country
	{
		private string _name;
		/// <summary>
		/// Public, so callers can add entries that bypass AddCity.
		/// </summary>
		public ArrayList _cities = new ArrayList();

		/// <summary>
		/// конструктор
		/// </summary>
		public Country(string name)
		{
			Name = name;
		}

		/// <summary>
		/// название страны
		/// </summary>
		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}

		/// <summary>
		/// добавляет город в список
		/// </summary>
		public void AddCity(City city)
		{
			_cities.Add(city);
		}

		/// <summary>
		/// возвращает количество городов в списке
		/// </summary>
		public int GetCitiesCount()
		{
			return _cities.Count;
		}

		/// <summary>
		/// Возвращает город из списка по его порядковому номеру
		/// </summary>
		public City GetCity(int n)
		{
			// Throws for an index out of range; returns null if the entry is not a City.
			return (_cities[n] as City);
		}

		/// <summary>
		/// Возвращает город из списка по его названию
		/// </summary>
		public City GetCity(string name)
		{
			// Linear search with an exact, case-sensitive match. With duplicate names, the first
			// city added wins. Returns null when nothing matches.
			for (int i = 0; i < _cities.Count; i++)
				if (GetCity(i).Name == name) return GetCity(i);

			return null;
		}
	}

	public class City
	{
		private string _name;
		private string _code;

		/// <summary>
		/// конструктор
		/// </summary>
		public City(string name, uint code)
		{
			Name = name;
			// Pads the code to at least five digits with leading zeros, e.g. 42 becomes "00042"
			// and 1234 becomes "01234". Codes of 100000 or more are kept whole, so the result can
			// be longer than five digits.
			if (code >= 10000)Code = code.ToString();
				else if (code >= 1000)Code = "0" + code.ToString();
					else if (code >= 100)Code = "00" + code.ToString();
						else if (code >= 10)Code = "000" + code.ToString();
							else Code ="0000" + code.ToString();
		}

		/// <summary>
		/// название города
		/// </summary>
		public string Name
		{
			get { return _name; }
			set { _name = value;}
		}

		/// <summary>
		/// код города
		/// </summary>
		public string Code
		{
			get { return _code; }
			set { _code = value; }
		}
	}
}
