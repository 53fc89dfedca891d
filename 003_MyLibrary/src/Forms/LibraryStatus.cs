/*
 * Shows a dialog that, once visible, asks the AC915 instance to import its bundle library and
 * mirrors each progress report in the bar and label. When the import ends, the dialog closes
 * itself if a library is now present. Otherwise it stays open with a failure message for the user
 * to dismiss.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using GarveVia.Auxiliary;

namespace MyLibrary.Forms
{
    /// <summary>
    /// Modal dialog shown when there is no library: it loads the bundle library with a progress bar
    /// and closes once the library is filled. Cancel closes it with none.
    /// </summary>
    public class LibraryStatus : Form
    {
        private readonly AC915 _ac915;
        private readonly ProgressBar progressBar = new ProgressBar { Location = new Point(12, 40), Size = new Size(336, 20) };
        private readonly Label message = new Label { Location = new Point(12, 12), Size = new Size(336, 20), Text = "There is no library yet. Loading the basic library..." };

        public LibraryStatus(AC915 ac915)
        {
            _ac915 = ac915;
            Text = "CADtools Library";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(360, 112);

            var cancel = new Button { Text = "Cancel", Location = new Point(256, 72), Size = new Size(92, 30) };
            cancel.Click += (sender, e) => Close();
            CancelButton = cancel;
            Controls.AddRange(new Control[] { message, progressBar, cancel });
            Shown += LoadLibrary;
        }

        private async void LoadLibrary(object sender, EventArgs e)
        {
            // Cancel only closes the form and nothing here stops the import, so late reports must
            // skip the disposed controls.
            var reportReceiver = new Progress<ReportFormat>(report =>
            {
                if (IsDisposed) return;
                progressBar.Value = report.Percent;
                message.Text = report.Msg;
            });

            await _ac915.ImportBundleLibrary(reportReceiver);

            if (IsDisposed) return;
            // A null Library after the import is the only failure signal read here.
            if (_ac915.Library != null)
                Close();
            else
                message.Text = "The library could not be loaded.";
        }
    }
}
