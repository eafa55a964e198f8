using System;
using System.Reflection;
using System.Windows.Forms;
using EnvironmentConfig.DataValue;
using Microsoft.Win32;
using TouchCommanderEnviromentConfig;

namespace Tests
{
    /// <summary>
    /// Points the suite's settings at a registry key of the test's own whose online addresses
    /// are the server's, and puts the real key back when disposed.
    /// </summary>
    public class SuiteKey : IDisposable
    {
        private readonly string saved = TouchCommanderSuiteRegistryConfigInfo.SuiteRegistryKey;
        private readonly string root = @"Software\SuiteTests\suite" + Guid.NewGuid().ToString("N");

        public SuiteKey(TestServer server)
        {
            TouchCommanderSuiteRegistryConfigInfo.SuiteRegistryKey = root;
            using (RegistryKey online = Registry.CurrentUser.CreateSubKey(root + @"\Online"))
            {
                foreach (FieldInfo field in typeof(ProductOnlineInfo).GetFields())
                    online.SetValue(field.Name, server.Url(field.Name));
            }
        }

        public void Dispose()
        {
            TouchCommanderSuiteRegistryConfigInfo.SuiteRegistryKey = saved;
            Registry.CurrentUser.DeleteSubKeyTree(root, false);
        }

        public static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);
        }

        /// <summary>Pumps messages until the condition holds or ten seconds pass.</summary>
        public static bool WaitFor(Func<bool> condition)
        {
            DateTime end = DateTime.Now.AddSeconds(10);
            while (!condition() && DateTime.Now < end)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
            return condition();
        }
    }
}
