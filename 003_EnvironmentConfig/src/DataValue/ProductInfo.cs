/*
 * Holds one product's description (title, version, build date, paths, links, release type,
 * language data) and turns version, release type and date into display text. Dates use the
 * yyyy.MM.dd form in both directions, and DateTime.MinValue stands for "no date": failed parsing
 * yields it, and the formatter then leaves the date out. IconFilePath falls back to
 * ApplicationPath when unset.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace EnvironmentConfig.DataValue
{
    public class ProductInfo
    {
        #region Query&Definitions

        
        protected static string dateformat = @"yyyy.MM.dd";
        /// <summary>
        /// Parses dot-separated, year-first text such as "2010.03.15" into 15 March 2010; only
        /// FormatException becomes MinValue, and other exceptions, such as one for a null argument,
        /// propagate.
        /// </summary>
        public static DateTime PasreBuildDate(string p)
        {
            try
            {
                DateTimeFormatInfo dtfi = new DateTimeFormatInfo();

                dtfi.DateSeparator = ".";
                dtfi.LongDatePattern = dateformat;
                dtfi.ShortDatePattern = dateformat;

                return DateTime.Parse(p, dtfi);
            }
            catch (FormatException)
            {
                return DateTime.MinValue;
            }
        }

        /// <summary>
        /// The dots in the pattern are literal characters, so 15 March 2010 becomes "2010.03.15"
        /// and MinValue becomes "0001.01.01".
        /// </summary>
        public static string DateTimeToString(DateTime date)
        {
            return date.ToString(dateformat);
        }

        public string ComponentVersionDateToStr()
        {
            return ComponentVersionDateToStr(Version, ReleaseType, BuildDate);
        }

        public static string ComponentVersionDateToStr(System.Version version,
            ProductReleaseType releaseType, DateTime dateTime)
        {
            string verStr = "";

            if (version != null)
                verStr += "v " + version.ToString();

            if (releaseType != ProductReleaseType.Undefined)
                verStr += " " + releaseType.ToString();

            if (dateTime != DateTime.MinValue)
                verStr += @" (" + dateTime.ToString("yyyy.MM.dd") + @")";

            return verStr;
        }
        #endregion

        #region Attributes

        public List<string> Components;
        public string Title;

        private string _IconFilePath;
        /// <summary>
        /// A null or empty stored path makes the getter return ApplicationPath, so readers and the
        /// registry writer both see the application path as the icon.
        /// </summary>
        public string IconFilePath
        {
            get
            {
                if (string.IsNullOrEmpty(this._IconFilePath))
                    return this.ApplicationPath;
                else
                    return this._IconFilePath;
            }
            set
            {
                _IconFilePath = value;
            }
        }

        public System.Version Version;
        public DateTime BuildDate;
        public string WebLink;
        public string InstallDir;
        public string ApplicationPath;
        public string ConfiguratorPath;
        public string ResellerId;
        public ProductReleaseType ReleaseType;

        public ProductOnlineInfo productOnlineInfo;

        public ProductLangInfo langInfo;
        #endregion

        #region Constructors
        /// <summary>
        /// Sets ReleaseType to Undefined so the version text has no release label; the
        /// parameterless constructor leaves it at 0, which is Release.
        /// </summary>
        public ProductInfo(string title, string iconFilePath,
            Version version, DateTime builDate)
        {
            this.Title = title;
            this.Version = version;
            this.BuildDate = builDate;
            this.IconFilePath = iconFilePath;
            this.ReleaseType = ProductReleaseType.Undefined;
        }

        public ProductInfo()
        {
        }
        #endregion

    }
}
