using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using EnvironmentConfig.DataValue;
using l10n;
using Xunit;

namespace Tests
{
    public class L10nTests
    {
        /// <summary>
        /// Controls inside a user control are saved under the dotted path, as in "panel.button".
        /// </summary>
        public class Inner : UserControl
        {
            public Button button = new Button { Text = "Push" };
        }

        public class SampleForm : Form
        {
            public Label label1 = new Label { Text = "Name" };
            public Inner panel = new Inner();
            [TranslatableItem] public string Caption = "Hi";
            /// <summary>
            /// The attribute argument is the default written for a field that holds null.
            /// </summary>
            [TranslatableItem("Fallback")] public string Hint;
            public SampleForm() { Name = "SampleForm"; Text = "Title"; }
        }

        public static class Messages
        {
            [TranslatableItem("Bye")] public static string Farewell;
        }

        private static ProductInfo Suite(string dir, string lang)
        {
            return new ProductInfo { langInfo = new ProductLangInfo(lang, dir) };
        }

        private static string NewDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(dir);
            return dir;
        }

        [Fact]
        public void SavedDefaultsAndATranslationFileRoundTripThroughAForm()
        {
            string dir = NewDir();
            var loc = new Localization("SampleForm", Suite(dir, "german"));
            loc.SaveDefaultControlsTexts(new SampleForm());
            // Defaults always go to the "english" folder as <name>.txt, whatever the chosen
            // language; translations are read from <language>/<name>.<language>.txt.
            string saved = File.ReadAllText(Path.Combine(dir, "english", "SampleForm.txt"));
            Assert.Contains("SampleForm\tTitle", saved);
            Assert.Contains("label1\tName", saved);
            Assert.Contains("panel.button\tPush", saved);

            Directory.CreateDirectory(Path.Combine(dir, "german"));
            File.WriteAllText(Path.Combine(dir, "german", "SampleForm.german.txt"),
                "SampleForm\tTitel\nlabel1\tVorname\npanel.button\tDruck\nCaption\tUeber\nzwei\n", Encoding.UTF8);
            var form = new SampleForm();
            loc.TranslateAllControls(form);
            Assert.Equal("Titel", form.Text);
            Assert.Equal("Vorname", form.label1.Text);
            Assert.Equal("Druck", form.panel.button.Text);
            Assert.Equal("Ueber\nzwei", form.Caption);
        }

        [Fact]
        public void WithoutLanguageInfoTheDefaultsAreSavedInTheCurrentFolder()
        {
            string dir = NewDir();
            string current = Environment.CurrentDirectory;
            // The current directory is process-wide, so it is restored in finally even if saving
            // throws.
            Environment.CurrentDirectory = dir;
            try
            {
                // With no language info the defaults file lands in the current directory.
                new Localization("NoLang", new ProductInfo()).SaveDefaultControlsTexts(new SampleForm());
            }
            finally
            {
                Environment.CurrentDirectory = current;
            }
            Assert.Contains("label1\tName", File.ReadAllText(Path.Combine(dir, "NoLang.txt")));
        }

        [Fact]
        public void LoadJoinsContinuationLinesAndReadsTheConstantsSection()
        {
            string dir = NewDir();
            Directory.CreateDirectory(Path.Combine(dir, "french"));
            File.WriteAllText(Path.Combine(dir, "french", "P.french.txt"),
                "orphan\nkey\tone\ttab\nmore\n#constants#\nkey\tconst\nFarewell\tAdieu\n", Encoding.UTF8);
            var loc = new Localization("P", Suite(dir, "french"));
            loc.Load();
            Assert.Equal("const", loc.TryTranslate("key", "d"));
            Assert.Equal("d", loc.TryTranslate("orphan", "d"));

            // The Type overload fills static fields marked as translatable.
            loc.TryTranslate(typeof(Messages));
            Assert.Equal("Adieu", Messages.Farewell);
            var form = new SampleForm();
            loc.TryTranslate(form);
            Assert.Null(form.Hint); // no translation: the field keeps its value
        }

        [Fact]
        public void SaveDefaultWritesMarkedFieldsWithTheirDefaults()
        {
            string dir = NewDir();
            Directory.CreateDirectory(Path.Combine(dir, "english"));
            var loc = new Localization("D", Suite(dir, "english"));
            loc.SaveDefault(new SampleForm(), false);
            // Both calls write to D.txt, so the second call, passed true, keeps what the first one
            // wrote.
            loc.SaveDefault(typeof(Messages), true);
            string saved = File.ReadAllText(Path.Combine(dir, "english", "D.txt"));
            Assert.Contains("Caption\tHi", saved);
            Assert.Contains("Hint\tFallback", saved);
            // Messages.Farewell is static and another test sets it, so only the key is checked,
            // not its value.
            Assert.Contains("Farewell\t", saved);
        }
    }
}
