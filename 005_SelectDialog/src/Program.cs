namespace SelectDialog
{
    using System;
    using System.Windows.Forms;
    using EnvironmentConfig;
    using SelectDialog.Data;
    using SelectDialog.Viewer;

    static class Program
    {
        /// <summary>
        /// The Compact Framework requires an MTA entry point.
        /// </summary>
        [MTAThread]
        static void Main()
        {
	}
    }
}
