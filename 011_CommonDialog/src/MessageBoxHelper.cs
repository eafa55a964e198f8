using System.Windows.Forms;

namespace CommonDialog
{
    /// <summary>
    /// The suite's message boxes. An error offers OK to retry and Cancel to give up.
    /// </summary>
    public static class MessageBoxHelper
    {
        public static DialogResult ShowSuccessed(string text, string caption)
        {
            return MessageBox.Show(text, caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
        }

        public static DialogResult ShowError(string text)
        {
            return ShowError(text, "Error");
        }

        public static DialogResult ShowError(string text, string caption)
        {
            return MessageBox.Show(text, caption, MessageBoxButtons.OKCancel, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
        }

        public static DialogResult ShowWarining(string text, string caption, MessageBoxButtons buttons)
        {
            return MessageBox.Show(text, caption, buttons, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
        }

        public static DialogResult ShowInformation(string text, string caption, MessageBoxButtons buttons)
        {
            return MessageBox.Show(text, caption, buttons, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
        }

        public static DialogResult ShowQuestion(string text, string caption, MessageBoxButtons buttons)
        {
            return MessageBox.Show(text, caption, buttons, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
        }
    }
}
