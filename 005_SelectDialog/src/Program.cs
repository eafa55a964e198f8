/*
 * Entry point: opens a SelectDialog with three filters and writes the selected name to the console
 * only when the dialog returns OK.
 */
namespace SelectDialog
{
    using System;
    using System.Windows.Forms;
    using EnvironmentConfig;
    using global::SelectDialog.Data;
    using global::SelectDialog.Viewer;

    static class Program
    {
        [MTAThread]
        static void Main()
        {
            using (SelectDialog dialog = new SelectDialog())
            {
                dialog.Filters = new string[] { "*.*", "*.txt", "*.cs;*.txt" };
                if (dialog.ShowDialog() == DialogResult.OK)
                    Console.WriteLine(dialog.SelectedName);
            }
	}
    }
}
