/*
 * Reads the device OEM information through the coredll SystemParametersInfo call and returns it as
 * text, or returns "Error_get_device" when the call fails or cannot be made.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;



namespace EnvironmentConfig
{
    public class MyDeviceHardID
    {
        #region Function for Get Device ID
        private const int SPI_GETOEMINFO = 258;

        [DllImport("Coredll")]
        static extern bool SystemParametersInfo(int uiAction, int uiParam, byte[] pvParam, int fWinIni);

        public static string Device_OemInfo()
        {
            byte[] lpvParam = new byte[128];
            Int32 uiParam = lpvParam.Length;
            byte[] uiLen = BitConverter.GetBytes(uiParam);
            uiLen.CopyTo(lpvParam, 0); // необходимо указать длину нового буфера

            bool solve;
            // Catching every exception also covers the case where coredll cannot be loaded, for
            // example on desktop Windows, and sends it to the error string.
            try
            {
                solve=SystemParametersInfo(SPI_GETOEMINFO, uiParam, lpvParam, 0);
            }catch (Exception)
            {
                solve=false;
            }
            
            if (solve == true)
            {
                Encoding enc = Encoding.Unicode;
                // Decodes all 128 bytes as UTF-16, so the result always has 64 characters and
                // keeps any NUL padding after the text.
                string setStr = enc.GetString(lpvParam, 0, uiParam).ToString();
                return setStr;
            }
            else
                return "Error_get_device";
        }
        #endregion
    }
}
