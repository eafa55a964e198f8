/*
 * Holds the dialog's display strings as static fields with English defaults. ChangeParam
 * overwrites all of them from a BrowserForm's translatable fields, so text read before any form is
 * built stays English, and each new form replaces the previous values.
 */
namespace SelectDialog.Shell
{
	public class Local
	{
		public static string strName = "Name";
		public static string strType = "Type";
		public static string strSize = "Size (Kb)";
		public static string strCreate = "Date Create";
		public static string strChange = "Date Change";
		public static string strFolder = "Folder";
		public static string strOverwrite = "File exists! Do you want overwrite it?";
		public static string strAttention = "Attention";
		public static string strOpen = "Open";
		public static string strSave = "Save as..";

		public static string strDetails = "Details";
		public static string strIcons = "Icons";
		public static string strList = "List";
		public static string strSmallDetails = "Details (small)";

		/// <summary>
		/// Copies field by field, so a string added to the form must also be added here to reach
		/// callers.
		/// </summary>
		public static void ChangeParam(Viewer.BrowserForm form)
		{
			strName = form.strName;
			strType = form.strType;
			strSize = form.strSize;
			strCreate = form.strCreate;
			strChange = form.strChange;
			strFolder = form.strFolder;
			strOverwrite = form.strOverwrite;
			strAttention = form.strAttention;
			strOpen = form.strOpen;
			strSave = form.strSave;
			strDetails = form.strDetails;
			strIcons = form.strIcons;
			strList = form.strList;
			strSmallDetails = form.strSmallDetails;

		}
	}
}
