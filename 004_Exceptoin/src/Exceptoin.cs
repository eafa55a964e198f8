/*
 * Reads the file named by args[1] as UTF-16 text and shows it in an exception dialog with product
 * info, falling back to a message box on any error. The product info starts from the suite
 * defaults. If a registry record for args[0] loads, it replaces them but keeps the suite's online,
 * language and component data.
 */
using System;
using System.Text;
using System.IO;
using EnvironmentConfig.DataValue;
using DialogException;
using System.Windows.Forms;

namespace Exceptoin
{
    class Exceptoin
    {
        static void Main(string[] args)
        {
            // Both arguments and an existing file are required; otherwise the program exits
            // without showing anything.
            if (args.Length < 2 || !File.Exists(args[1]))
                return;

            try
            {
                ProductInfo suiteInfo = TouchCommanderEnviromentConfig.TouchCommanderSuiteEnviroments.CreateSuiteInfo();
                // A failed registry lookup is swallowed, so the suite defaults are used unchanged.
                try
                {
                    ProductInfo regSuiteInfo = TouchCommanderEnviromentConfig.TouchCommanderSuiteRegistryConfigInfo.CreateComponentProductInfo(args[0]);
                    regSuiteInfo.productOnlineInfo = suiteInfo.productOnlineInfo;
                    regSuiteInfo.langInfo = suiteInfo.langInfo;
                    regSuiteInfo.Components = suiteInfo.Components;
                    suiteInfo = regSuiteInfo;
                }
                catch
                { }
                if (suiteInfo.ResellerId == ""){
                    suiteInfo.ResellerId = "ExampleVendor";
                }
                FileStream file = new FileStream(args[1], FileMode.Open, FileAccess.Read);
                file.Position = 0;
                byte[] bytes = new byte[file.Length];
                file.Read(bytes, 0, (int)file.Length);
                file.Close();
                string content = Encoding.Unicode.GetString(bytes, 0, bytes.Length);
                ExceptionForm.ShowException(suiteInfo, content);
            }
            catch (Exception)
            {
                // Catches failures from building suite info, reading the file and showing the
                // dialog.
                MessageBox.Show("Error can not be processed. Sorry.");
            }
            Application.Exit();
        }
    }
}
