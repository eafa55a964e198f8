using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using DialogException;
using EnvironmentConfig.DataValue;
using UpdaterProject;
using Xunit;

namespace Tests
{
    public class UpdaterAndExceptoinTests
    {
        /// <summary>
        /// Both online URLs are the same, so whichever request the form makes reaches the test
        /// server.
        /// </summary>
        private static ProductInfo Product(string url)
        {
            return new ProductInfo("Suite", null, new Version(3, 0), DateTime.MinValue)
            {
                ResellerId = "R1",
                Components = new List<string> { "explorer", "notes" },
                productOnlineInfo = new ProductOnlineInfo { UpdateUrl = url, ErrorNotifyUrl = url },
            };
        }

        private static string Check(string reply, string args = null)
        {
            using (var server = new TestServer(reply))
            using (var form = new UpdateForm(Product(server.Url("UpdateUrl")), args))
            {
                form.Show(); // the form checks once it is shown
                // Exactly one body must already be recorded, so the check has to finish within
                // Show and this single message pump.
                System.Windows.Forms.Application.DoEvents();
                Assert.Single(server.Bodies);
                if (args != null)
                    Assert.Equal("version=3.0&resellerId=R1&releaseType=Undefined&lang=null&components=explorer%2Cnotes&args=" + Uri.EscapeDataString(args), server.Bodies[0]);
                // Appends " +download" only when the download button is visible, so one string
                // checks both.
                return form.labelStatus.Text + (form.btnDownload.Visible ? " +download" : "");
            }
        }

        [Fact]
        public void UpdateCheckComparesTheServersVersionWithTheProducts()
        {
            // Only a higher server version offers a download. Equal or lower versions, and a reply
            // with no version, give the other two texts.
            Assert.Equal("Version 3.1 is available +download", Check("version=3.1\nurl=example.test/get\n", "a b "));
            Assert.Equal("You have the latest version", Check("version=3.0\nurl=example.test/get"));
            Assert.Equal("You have the latest version", Check("version=2.9.9\nurl=example.test/get"));
            Assert.Equal("Cannot connect to the update server", Check("nonsense"));
            // Nothing listens on this fresh port, so the connection fails.
            using (var form = new UpdateForm(Product("http://127.0.0.1:" + TestServer.FreePort() + "/UpdateUrl"), null))
            {
                form.CheckForUpdate();
                Assert.Equal("Cannot connect to the update server", form.labelStatus.Text);
            }
        }

        [Fact]
        public void ExceptionFormSendsTheReportWithTheProductsDetails()
        {
            using (var server = new TestServer())
            {
                server.Reply = (path, body) => "status=processed";
                using (var form = new ExceptionForm(Product(server.Url("ErrorNotifyUrl")), "trace\nline"))
                {
                    Assert.True(form.tbReport.ReadOnly);
                    Assert.True(form.Send());
                    // The newline in the report is sent as %0A.
                    Assert.Equal("title=Suite&version=3.0&resellerId=R1&releaseType=Undefined&lang=null&report=trace%0Aline", server.Bodies[0]);
                    // Any status other than "processed" makes Send return false.
                    server.Reply = (path, body) => "status=failed";
                    Assert.False(form.Send());
                }
            }
            using (var form = new ExceptionForm(Product("http://127.0.0.1:" + TestServer.FreePort() + "/"), "r"))
                Assert.False(form.Send());
        }

        [Fact]
        public void ExceptoinExitsAtOnceWithoutAComponentAndAReportFile()
        {
            // Main is a non-public static method of Exceptoin.Exceptoin, found in ExceptionForm's
            // assembly.
            MethodInfo main = typeof(ExceptionForm).Assembly.GetType("Exceptoin.Exceptoin")
                .GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic);
            var shown = new List<string>();
            // Any form that opens is recorded and closed at idle, so a modal loop cannot hang the
            // test, and shown must stay empty.
            EventHandler closeShownForms = (sender, e) =>
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                {
                    shown.Add(form.Text);
                    form.Close();
                }
            };
            Application.Idle += closeShownForms;
            try
            {
                main.Invoke(null, new object[] { new string[0] });
                // A component with a report path under a fresh GUID, so the file does not exist.
                main.Invoke(null, new object[] { new[] { "component", Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()) } });
            }
            finally
            {
                // Removed in finally so the handler never outlives this test.
                Application.Idle -= closeShownForms;
            }
            Assert.Empty(shown);
        }
    }
}
