using System;
using EnvironmentConfig;
using EnvironmentConfig.DataValue;
using Microsoft.Win32;
using TouchCommanderEnviromentConfig;
using Xunit;

namespace Tests
{
    public class EnvironmentConfigTests
    {
        [Fact]
        public void WrittenProductInfoIsReadBack()
        {
            // A unique key under the current user keeps runs apart. finally deletes it even when
            // an assert fails.
            string suiteKey = @"Software\SuiteTests\" + Guid.NewGuid().ToString("N");
            try
            {
                ProductRegisryInfo regInfo = ProductRegistryInfoFactory.Create();
                var written = new ProductInfo("Commander", null, new Version(3, 1), new DateTime(2008, 2, 4))
                {
                    ApplicationPath = @"\Program Files\tc.exe",
                    WebLink = "www.example.test",
                    langInfo = new ProductLangInfo("english", @"\lang"),
                };
                new ProductRegistryWriter().WriteRegistryInfo(regInfo, written, suiteKey, "Comp");
                // The reader is pointed at the subkey the writer created under suiteKey.
                regInfo.RootKey = suiteKey + @"\Comp";
                ProductInfo read = new ProductInfoFactory().CreateProductInfo(regInfo);

                Assert.Equal("Commander", read.Title);
                Assert.Equal(new Version(3, 1), read.Version);
                Assert.Equal(new DateTime(2008, 2, 4), read.BuildDate);
                // ApplicationPath is read back as IconFilePath.
                Assert.Equal(@"\Program Files\tc.exe", read.IconFilePath);
                Assert.Equal("www.example.test", read.WebLink);
                // A reseller that was never set reads back as "", and the release type defaults to
                // Release.
                Assert.Equal("", read.ResellerId);
                Assert.Equal(ProductReleaseType.Release, read.ReleaseType);
                Assert.Equal("english", read.langInfo.CurrentLang);
                Assert.Equal(@"\lang", read.langInfo.Directory);

                // A missing key gives null rather than an empty ProductInfo.
                regInfo.RootKey = suiteKey + @"\Missing";
                Assert.Null(new ProductInfoFactory().CreateProductInfo(regInfo));
            }
            finally
            {
                Registry.CurrentUser.DeleteSubKeyTree(suiteKey);
            }
        }

        [Fact]
        public void SuiteInfoReadsOnlineAddressesAndComponents()
        {
            string root = @"Software\SuiteTests\" + Guid.NewGuid().ToString("N");
            // SuiteRegistryKey is static and shared with other tests, so it is restored in
            // finally.
            string saved = TouchCommanderSuiteRegistryConfigInfo.SuiteRegistryKey;
            TouchCommanderSuiteRegistryConfigInfo.SuiteRegistryKey = root + @"\touchcommander";
            try
            {
                var writer = new ProductRegistryWriter();
                writer.WriteRegistryInfo(ProductRegistryInfoFactory.Create(),
                    new ProductInfo { Title = "Suite", langInfo = new ProductLangInfo("english", "/lang") }, root, "touchcommander");
                writer.WriteRegistryInfo(ProductRegistryInfoFactory.Create(),
                    new ProductInfo { Title = "Explorer" }, TouchCommanderSuiteRegistryConfigInfo.SuiteRegistryKey, "Explorer");
                // Only FeedbackUrl is written, so every other online address reads back as null.
                using (RegistryKey online = Registry.CurrentUser.CreateSubKey(TouchCommanderSuiteRegistryConfigInfo.SuiteRegistryKey + @"\Online"))
                    online.SetValue("FeedbackUrl", "http://127.0.0.1:1/FeedbackUrl");

                ProductInfo suite = TouchCommanderSuiteEnviroments.CreateSuiteInfo();
                Assert.Equal("Suite", suite.Title);
                Assert.Equal("http://127.0.0.1:1/FeedbackUrl", suite.productOnlineInfo.FeedbackUrl);
                Assert.Null(suite.productOnlineInfo.UpdateUrl);
                Assert.Equal("explorer", string.Join(",", suite.Components).ToLower()); // Mono keeps key names lower case
                Assert.Equal("Explorer", TouchCommanderSuiteRegistryConfigInfo.CreateComponentProductInfo("Explorer").Title);
                Assert.Null(TouchCommanderSuiteRegistryConfigInfo.CreateComponentProductInfo("Missing"));

                // A suite key that does not exist gives a ProductInfo with null fields and no
                // components, not an exception.
                TouchCommanderSuiteRegistryConfigInfo.SuiteRegistryKey = root + @"\absent";
                suite = TouchCommanderSuiteEnviroments.CreateSuiteInfo();
                Assert.Null(suite.Title);
                Assert.Empty(suite.Components);
                Assert.Null(suite.productOnlineInfo.FeedbackUrl);
            }
            finally
            {
                TouchCommanderSuiteRegistryConfigInfo.SuiteRegistryKey = saved;
                Registry.CurrentUser.DeleteSubKeyTree(root);
            }
        }

        [Fact]
        public void DialogHelperWritesTheReportAsUtf16()
        {
            var error = new InvalidOperationException("broken \u00e9");
            string path = DialogHelper.WriteReport(error);
            // The report is the exception's ToString stored as UTF-16 little-endian. The é checks
            // that non-ASCII text survives.
            Assert.Equal(error.ToString(), System.Text.Encoding.Unicode.GetString(System.IO.File.ReadAllBytes(path)));
            System.IO.File.Delete(path);
        }

        [Fact]
        public void DatesAndVersionTextsFollowTheirFormats()
        {
            Assert.Equal(new DateTime(2010, 3, 15), ProductInfo.PasreBuildDate("2010.03.15"));
            // Text that does not parse in yyyy.MM.dd form gives DateTime.MinValue.
            Assert.Equal(DateTime.MinValue, ProductInfo.PasreBuildDate("not a date"));
            Assert.Equal("v 1.2 Beta (2010.03.15)",
                ProductInfo.ComponentVersionDateToStr(new Version(1, 2), ProductReleaseType.Beta, new DateTime(2010, 3, 15)));
            // With no version, the text is empty.
            Assert.Equal("", new ProductInfo("t", null, null, DateTime.MinValue).ComponentVersionDateToStr());
        }

        [Fact]
        public void DeviceOemInfoAnswersErrorWithoutADevice()
        {
            // With no device present, the fixed error text is returned.
            Assert.Equal("Error_get_device", MyDeviceHardID.Device_OemInfo());
        }
    }
}
