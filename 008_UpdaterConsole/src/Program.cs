/*
 * Starts the updater by opening the update form with the suite info. With no arguments nothing
 * else is passed; otherwise the arguments are joined into one string and passed along.
 * Application.Exit is called once the form call returns.
 */
using System;
using System.Windows.Forms;
using UpdaterProject;
using TouchCommanderEnviromentConfig;

namespace UpdaterConsole
{
    class Program
    {
        static void Main(string[] args)
        {
            // A failure opens the error report.
            try
            {
                if (args.Length == 0)
                {
                    Updater.ShowUpdateForm(TouchCommanderSuiteEnviroments.CreateSuiteInfo());
                    Application.Exit();
                }
                else
                {
                    System.String argsInfo = "";
                    foreach (System.String arg in args)
                    {
                        // Each argument gets a space after it, so arguments "a" and "b" yield "a b
                        // " with a trailing space.
                        argsInfo += arg + " ";
                    }
                    Updater.ShowUpdateForm(TouchCommanderSuiteEnviroments.CreateSuiteInfo(), argsInfo);
                    Application.Exit();
                }
            }
            catch (Exception ex)
            {
                DialogHelper.ShowDialogException(ex, "UpdaterConsole");
            }
        }
    }
}
