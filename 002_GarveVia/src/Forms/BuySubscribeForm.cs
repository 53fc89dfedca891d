/*
 * A fixed-size modal dialog that offers three choices, one button each. Clicking a button stores
 * that button's result code in OutRes and closes the form, so the caller reads OutRes once the
 * dialog returns.
 */
using System.Drawing;
using System.Windows.Forms;

namespace GarveVia.Forms
{
    /// <summary>
    /// Modal choice shown by AppUtil.BuySubscribe. OutRes is 1 for the product page, 2 for
    /// subscribing and 0 for cancel.
    /// </summary>
    public class BuySubscribeForm : Form
    {
        public int OutRes { get; private set; }

        public BuySubscribeForm()
        {
            Text = "TorvaNex";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(360, 110);

            Controls.Add(new Label { Text = "This product needs a purchase or a subscription.", Location = new Point(12, 15), Size = new Size(336, 30) });
            AddButton("Product page", 1, 12);
            AddButton("Subscribe", 2, 128);
            // Cancel is also the form's CancelButton, so pressing Escape ends the dialog the same
            // way. Closing the window otherwise leaves OutRes at its default of 0.
            CancelButton = AddButton("Cancel", 0, 244);
        }

        /// <summary>
        /// All three buttons sit on one row, and left sets their horizontal positions 116 pixels
        /// apart.
        /// </summary>
        private Button AddButton(string text, int result, int left)
        {
            var button = new Button { Text = text, Location = new Point(left, 60), Size = new Size(104, 32) };
            button.Click += (sender, e) =>
            {
                OutRes = result;
                Close();
            };
            Controls.Add(button);
            return button;
        }
    }
}
