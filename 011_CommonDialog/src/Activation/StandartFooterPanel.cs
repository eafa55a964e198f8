using System.Drawing;
using System.Windows.Forms;

namespace CommonDialog.Activation
{
    /// <summary>
    /// A form's title strip: one label filling the panel. Text is the label's text, so the
    /// panel translates like any other.
    /// </summary>
    public class StandartFooterPanel : Panel
    {
        private Label label = new Label();

        public StandartFooterPanel()
        {
            label.Dock = DockStyle.Fill;
            label.Font = new Font("Tahoma", 9F, FontStyle.Bold);
            label.TextAlign = ContentAlignment.MiddleLeft;
            Controls.Add(label);
        }

        public string LabelText
        {
            get { return label.Text; }
            set { label.Text = value; }
        }

        public override string Text
        {
            get { return LabelText; }
            set { LabelText = value; }
        }
    }
}
