// The libraries' example: ./run.sh Examples about | cities <accuweather file> <gismeteo file>
//                         | effect <slide|newslide|pseudocube|cube>
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using CommonDialog;
using SmartControls;
using SmartControls.Effect;
using SmartControls.Interfaces;
using EnvironmentConfig.DataValue;
using EnvironmentConfig.License;
using TouchCommanderEnviromentConfig;

namespace Examples
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            switch (args.Length > 0 ? args[0] : "")
            {
                case "about":
                    About();
                    break;
                case "cities":
                    Cities(args[1], args[2]);
                    break;
                case "effect":
                    Effect(args[1]);
                    break;
                default:
                    Console.WriteLine("usage: Examples about | cities <accuweather file> <gismeteo file> | effect <slide|newslide|pseudocube|cube>");
                    break;
            }
        }

        /// <summary>
        /// The suite's about box: the suite, its first component, its languages and its licence.
        /// </summary>
        static void About()
        {
            ProductInfo suite = TouchCommanderSuiteEnviroments.CreateSuiteInfo();
            AboutControl about = new AboutControl();
            about.Dock = DockStyle.Fill;
            // Mono draws no text that does not fit its 20-pixel buttons at the default size.
            about.Font = new System.Drawing.Font("Tahoma", 7F);
            about.Locker = Locker.Instance;
            about.UpdateSiteInfo(suite);
            if (suite.Components.Count > 0)
                about.UpdateComponentInfo(TouchCommanderSuiteRegistryConfigInfo.CreateComponentProductInfo(suite.Components[0]));
            List<ProductLangInfo> languages = new List<ProductLangInfo>();
            if (suite.langInfo != null && Directory.Exists(suite.langInfo.Directory))
            {
                foreach (string dir in Directory.GetDirectories(suite.langInfo.Directory))
                    languages.Add(new ProductLangInfo(Path.GetFileName(dir), suite.langInfo.Directory));
            }
            about.UpdateLanuguageList(languages.ToArray());

            Form form = new Form();
            form.Text = suite.Title;
            form.ClientSize = about.Size;
            form.Controls.Add(about);
            Application.Run(form);
        }

        /// <summary>
        /// Runs the effect between two drawn pages, one frame a timer tick, until it is finished.
        /// </summary>
        static void Effect(string name)
        {
            Form form = new Form();
            form.Text = "Effect: " + name;
            form.ClientSize = new System.Drawing.Size(240, 320);
            IEffect effect;
            switch (name)
            {
                case "slide": effect = new SlideEffect(form); break;
                case "newslide": effect = new NewSlideEffect(form); break;
                case "pseudocube": effect = new PseudoCudeEffectFactory().Create(form); break;
                default: effect = new CudeEffectFactory().Create(form); break;
            }
            effect.Init(Page("First", System.Drawing.Color.SteelBlue), Page("Second", System.Drawing.Color.DarkOrange), AnimateOption.SlideLeft);
            Timer timer = new Timer();
            timer.Interval = 80;
            timer.Tick += delegate
            {
                if (effect.IsFinished())
                {
                    timer.Stop();
                    form.Text = "Effect: " + name + " (finished)";
                    return;
                }
                effect.NextFrame();
                effect.OnDraw();
            };
            form.Shown += delegate { timer.Start(); };
            Application.Run(form);
        }

        static System.Drawing.Image Page(string text, System.Drawing.Color color)
        {
            System.Drawing.Bitmap page = new System.Drawing.Bitmap(240, 320);
            using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(page))
            using (System.Drawing.Font font = new System.Drawing.Font("Tahoma", 20F))
            {
                g.Clear(color);
                g.DrawString(text, font, System.Drawing.Brushes.White, 40, 140);
            }
            return page;
        }

        static void Cities(string accuWeatherFile, string gismeteoFile)
        {
            AccuWeatherLocationCodes.CountryList list = new AccuWeatherLocationCodes.CountryList(accuWeatherFile);
            list.LoadData();
            foreach (AccuWeatherLocationCodes.Country country in list.Countries)
            {
                Console.WriteLine(country.Name);
                foreach (AccuWeatherLocationCodes.State state in country.States)
                {
                    Console.WriteLine("  " + state.Name);
                    foreach (AccuWeatherLocationCodes.City city in state.Cities)
                        Console.WriteLine("    " + city.Name + " " + city.Code);
                }
            }

            GismeteoCityCodes.Countries countries = new GismeteoCityCodes.Countries(gismeteoFile);
            for (int i = 0; i < countries.GetCountriesCount(); i++)
            {
                GismeteoCityCodes.Country country = countries.GetCountry(i);
                Console.WriteLine(country.Name);
                for (int j = 0; j < country.GetCitiesCount(); j++)
                    Console.WriteLine("  " + country.GetCity(j).Name + " " + country.GetCity(j).Code);
            }
        }
    }
}
