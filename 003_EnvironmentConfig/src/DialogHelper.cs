using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;

namespace TouchCommanderEnviromentConfig
{
    public class DialogHelper
    {
        /// <summary>
        /// Hands the exception to the Exceptoin program beside the running one: its arguments are
        /// the component name and a UTF-16 file holding the report.
        /// </summary>
        public static void ShowDialogException(Exception exception, string component)
        {
            string reportPath = WriteReport(exception);
            string exceptoinPath = Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), "Exceptoin.exe");
            Process.Start(exceptoinPath, "\"" + component + "\" \"" + reportPath + "\"");
        }

        public static string WriteReport(Exception exception)
        {
            string reportPath = Path.GetTempFileName();
            File.WriteAllBytes(reportPath, Encoding.Unicode.GetBytes(exception.ToString()));
            return reportPath;
        }
    }
}
