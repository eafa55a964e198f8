/*
 * Loads a binary file into memory: country names, each after a 16-bit value, up to the name
 * "ities>", then city records of country index, 32-bit id and name up to the city "Masvingo".
 * Countries are then found by index or name.
 */
using System;
using System.Collections;
using System.IO;

namespace GismeteoCityCodes
{	
	/// <summary>
	/// Класс, предоставляющий доступ к списку городов и все операции работы с этим списком.
	/// </summary>
	public class Countries
	{
		/// <summary>
		/// Функция, полностью освобождающая ОЗУ от загруженной таблицы данных о городах.
		/// </summary>
		public void ReleaseData()
		{
			foreach(Country p in _countries)
			{
				// Empties every country's city list before the country list itself.
				p._cities.Clear();
			}
			_countries.Clear();
		}
		private ArrayList _countries = new ArrayList();
		public Countries(string filename)
		{
			FileStream fstream;
			fstream = new FileStream(filename, FileMode.Open);

			string countryname;
			while(true)
			{
				ushort zero;
				zero = ReadUshort(fstream);
				countryname = ReadString(fstream);

				// The marker record is not added as a country.
				if (countryname == "ities>") break;
				_countries.Add(new Country(countryname));
			}

			while(fstream.CanRead)
			{
				ushort country;
				country = ReadUshort(fstream);

				uint id;
				id = ReadUint(fstream);

				string cityname;
				cityname = ReadString(fstream);

				// The 16-bit value indexes _countries, so the country header must be read first.
				GetCountry(country).AddCity(new City(cityname, id));

				if (cityname == "Masvingo") break;
			}

			fstream.Close();
		}

		public Country GetCountry(int n)
		{
			return _countries[n] as Country;
		}

		public Country GetCountry(String name)
		{
			// Returns the first exact name match, or null.
			for(int i = 0; i < _countries.Count; ++i)
			{
				if (this.GetCountry(i).Name == name)
					return GetCountry(i);
			}
			return null;			
		}

		public int GetCountriesCount()
		{
			return _countries.Count;
		}

		public static ushort ReadUshort(FileStream fstream)
		{
			ushort g;
			g = 0;
			// Little-endian: bytes 0x34 then 0x12 give 0x34 + 0x12*256 = 0x1234.
			g += (ushort)(fstream.ReadByte());
			g += (ushort)(fstream.ReadByte()*256);
			return g;
		}
		public static uint ReadUint(FileStream fstream)
		{
			uint g;
			g = 0;
			g += (uint)(fstream.ReadByte());
			g += (uint)(fstream.ReadByte()*256);
			g += (uint)(fstream.ReadByte()*256*256);
			g += (uint)(fstream.ReadByte()*256*256*256);
			return g;
		}
		public static string ReadString(FileStream fstream)
		{
			string res;
			res = "";
			int value;
			value = fstream.ReadByte();
			// A zero byte ends the string and is dropped, as does end of stream, where ReadByte
			// returns -1.
			while(value > 0)
			{
				res += (char)value;
				value = fstream.ReadByte();
			}
			return res;
		}
	}
}
