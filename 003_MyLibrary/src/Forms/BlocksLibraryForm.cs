/*
 * Shows the blocks of one product's block drawing, each with its description and an optional
 * preview image. After the form is first shown, LoadBlocks gets the product's resource list and
 * downloads any drawing or PNG not yet on disk while the progress bar follows. It then reads the
 * block entries from the local drawing and fills the list. OK and Cancel set OutRes and close the
 * form.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using GarveVia.Auxiliary;

namespace MyLibrary.Forms
{
    /// <summary>
    /// Lists the blocks of a product's block drawing with their descriptions and PNG previews. The
    /// drawing and previews are fetched into the library folder when they are not there yet. OutRes
    /// is 1 for OK and 0 for Cancel.
    /// </summary>
    public class BlocksLibraryForm : Form
    {
        private readonly int _productId;
        /// <summary>
        /// Previews are added in the order of the rows that have one, so a row's image index is the
        /// image count minus one right after its Add.
        /// </summary>
        private readonly ImageList previews = new ImageList { ImageSize = new Size(48, 48), ColorDepth = ColorDepth.Depth32Bit };
        private readonly ListView blocks = new ListView { Location = new Point(12, 12), Size = new Size(456, 300), View = View.Details, FullRowSelect = true };
        private readonly ProgressBar progressBar = new ProgressBar { Location = new Point(12, 324), Size = new Size(240, 24) };

        public int OutRes { get; private set; }

        public BlocksLibraryForm(int productId)
        {
            _productId = productId;
            Text = "Blocks Library";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(480, 360);

            blocks.SmallImageList = previews;
            blocks.Columns.Add("Block", 160);
            blocks.Columns.Add("Description", 270);
            var ok = new Button { Text = "OK", Location = new Point(276, 320), Size = new Size(92, 30) };
            var cancel = new Button { Text = "Cancel", Location = new Point(376, 320), Size = new Size(92, 30) };
            ok.Click += (sender, e) => { OutRes = 1; Close(); };
            cancel.Click += (sender, e) => { OutRes = 0; Close(); };
            AcceptButton = ok;
            CancelButton = cancel;
            Controls.AddRange(new Control[] { blocks, progressBar, ok, cancel });
            // Loading starts on Shown rather than in the constructor, so the dialog is visible
            // while files download; the handler resumes on the UI thread after each await.
            Shown += LoadBlocks;
        }

        private async void LoadBlocks(object sender, EventArgs e)
        {
            // A null resource list counts as empty, which ends in the "No block drawing" row.
            List<string> resources = AppUtil.GetResources(_productId) ?? new List<string>();
            string drawing = resources.FirstOrDefault(r => r.EndsWith(".dwg", StringComparison.OrdinalIgnoreCase));
            if (drawing == null)
            {
                blocks.Items.Add(new ListViewItem(new[] { string.Empty, "No block drawing for this product." }));
                return;
            }

            // Only .dwg and .png resources whose local path is missing are fetched. For example,
            // with a.dwg, a.png and b.txt, and a.dwg already present, just a.png is fetched.
            var missing = resources.Where(r => (r.EndsWith(".dwg", StringComparison.OrdinalIgnoreCase) || r.EndsWith(".png", StringComparison.OrdinalIgnoreCase))
                && !File.Exists(LibraryUtil.GetFilePath(r))).ToList();
            if (missing.Count > 0)
            {
                // The Progress is created on the UI thread, so its callback runs there and may set
                // the bar directly.
                await LibraryUtil.DownloadLibraryFilesAsync(missing, new Progress<ReportFormat>(report => progressBar.Value = report.Percent));
            }

            string path = LibraryUtil.GetFilePath(drawing);
            // The user may close the form during the download, or the drawing may still be absent
            // afterwards; in either case nothing is listed.
            if (IsDisposed || !File.Exists(path)) return;

            foreach (List<string> block in XDataUtil.GetBlocksLibraryInfo(path))
            {
                int imageIndex = -1;
                // Each entry holds a name, a description and an optional preview file name
                // relative to the drawing's folder; an index of -1 leaves the row without an
                // image.
                if (block[2] != null)
                {
                    previews.Images.Add(Image.FromFile(Path.Combine(Path.GetDirectoryName(path), block[2])));
                    imageIndex = previews.Images.Count - 1;
                }
                blocks.Items.Add(new ListViewItem(new[] { block[0], block[1] }, imageIndex));
            }
        }
    }
}
