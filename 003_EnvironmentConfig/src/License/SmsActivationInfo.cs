using System;
using System.Collections.Generic;
using System.Globalization;
using EnvironmentConfig.DataValue;

namespace EnvironmentConfig.License
{
    /// <summary>
    /// The short-number list, loaded once from the operators address. The reply is UTF-8 lines:
    /// purchased=, optin= and optinanswer= texts, then one line a short number,
    /// code;country;operator;number;sms body;price;profed;currency.
    /// </summary>
    public class SmsActivationInfo : ISmsActivationInfo
    {
        private readonly string url;
        private List<Country> countries;
        private string purchasedText;
        private string optInText;
        private string optInAnswerText;

        public SmsActivationInfo(string url)
        {
            this.url = url;
        }

        public List<Country> GetCountries()
        {
            // countries doubles as the loaded flag: once it is set, the service is never asked
            // again, even when a failed load left the list empty.
            if (countries == null)
            {
                countries = new List<Country>();
                // With no address the list stays empty and IsAvailableSmsSending returns false.
                if (!string.IsNullOrEmpty(url))
                {
                    try
                    {
                        // Post gives null when the address cannot be reached; the empty text
                        // parses to no lines.
                        Parse(ProductRequest.Post(url, null) ?? "");
                    }
                    catch (Exception)
                    {
                        // A reply that fails partway is dropped whole rather than kept half-built;
                        // texts read before the failure stay set.
                        countries.Clear();
                    }
                }
            }
            return countries;
        }

        private void Parse(string reply)
        {
            foreach (string line in reply.Split('\n'))
            {
                string text = line.TrimEnd('\r');
                if (text.StartsWith("purchased="))
                    purchasedText = text.Substring("purchased=".Length);
                else if (text.StartsWith("optinanswer="))
                    optInAnswerText = text.Substring("optinanswer=".Length);
                else if (text.StartsWith("optin="))
                    optInText = text.Substring("optin=".Length);
                else if (text.Split(';').Length == 8)
                    AddShortNumber(text.Split(';'));
            }
        }

        private void AddShortNumber(string[] fields)
        {
            // A code or price that is not a number throws, and GetCountries treats that as a
            // failed load.
            int code = int.Parse(fields[0], CultureInfo.InvariantCulture);
            // Countries are merged by code, and operators by name within a country; the country
            // name comes from the first line with that code.
            Country country = countries.Find(delegate(Country c) { return c.Code == code; });
            if (country == null)
            {
                country = new Country(code, fields[1]);
                countries.Add(country);
            }
            Operator op = country.Operators.Find(delegate(Operator o) { return o.FrendlyName == fields[2]; });
            if (op == null)
            {
                op = new Operator(fields[2]);
                country.Operators.Add(op);
            }
            op.ShortNumbers.Add(new ShortNumber(fields[3], fields[4],
                float.Parse(fields[5], CultureInfo.InvariantCulture), float.Parse(fields[6], CultureInfo.InvariantCulture), fields[7]));
        }

        /// <summary>
        /// Each text reads GetCountries first, so the texts are loaded along with the list.
        /// </summary>
        public string PurchasedSmsConditionalSmsText { get { GetCountries(); return purchasedText; } }
        public string OptInSmsConditionalText { get { GetCountries(); return optInText; } }
        public string DOptInSmsSuccessedAnswerText { get { GetCountries(); return optInAnswerText; } }

        public bool IsAvailableSmsSending()
        {
            return GetCountries().Count > 0;
        }
    }
}
