/*
 * Shows a small tool window whose bar and label are driven only from outside, through
 * UpdateProgressBar.
 */
using System.Drawing;
using System.Windows.Forms;

namespace MyLibrary.Forms
{
    /// <summary>
    /// Small non-modal window that shows the progress of importing the pending "Plgs" products.
    /// </summary>
    public class PlgsStatus : Form
    {
        private readonly ProgressBar progressBar = new ProgressBar { Location = new Point(12, 36), Size = new Size(296, 20) };
        private readonly Label message = new Label { Location = new Point(12, 10), Size = new Size(296, 20), Text = "Importing the added products..." };

        public PlgsStatus()
        {
            Text = "CADtools";
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(320, 68);
            Controls.Add(message);
            Controls.Add(progressBar);
        }

        /// <summary>
        /// percent must lie within the bar's default range of 0 to 100, or ProgressBar throws
        /// ArgumentOutOfRangeException; call this on the thread that owns the form.
        /// </summary>
        public void UpdateProgressBar(int percent, string msg)
        {
            progressBar.Value = percent;
            message.Text = msg;
        }
    }
}
