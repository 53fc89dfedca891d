using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using GarveVia.API;
using GarveVia.Auxiliary;
using Microsoft.Win32;
using MyLibrary;
using MyLibrary.Forms;
using Xunit;
using static Tests.Session;

namespace Tests
{
    public class LibraryDialogTests : IClassFixture<PortalFixture>
    {
        /// <summary>
        /// The key these tests accept; the calls at the start of the first test and the last
        /// assertion of the blocks test show keys that are refused.
        /// </summary>
        private const string Open = "(loadLibraryForm \"localkey155454\")";
        private readonly PortalFixture _portal;
        public LibraryDialogTests(PortalFixture portal) { _portal = portal; }

        // A new portal user with no library and no files on this machine.
        private static void NewUser()
        {
            // With false, a missing key tree raises no exception, so a first run on a clean
            // machine works too.
            Registry.CurrentUser.DeleteSubKeyTree(AppUtil.GetRegistryPath(), false);
            if (Directory.Exists(AppUtil.UserPath)) Directory.Delete(AppUtil.UserPath, true);
            // A new random address on each call, so this user starts with no library of its own.
            RegistryUtil.SetReg(AppUtil.GetRegistryPath(915), "user_email", Guid.NewGuid() + "@example.org");
        }

        // Opens the dialog once so that the bundle library and its files are here.
        private static void NewUserWithBundle()
        {
            NewUser();
            // The first opening fetches the bundle library and its files; Cancel closes the dialog
            // with code 0.
            Assert.Equal("0", Drive(Open, On<LibraryForm>(f => f.Get<Button>("Cancel").PerformClick())).Trim());
        }

        private static string[] Items(Form form, string list) => form.Get<ListBox>(list).Items.Cast<string>().ToArray();

        /// <summary>
        /// Presses Cancel only when act left the form open, so every Drive using it returns even if
        /// act closed the form.
        /// </summary>
        private static Step Close(Func<LibraryForm, Task> act) => On<LibraryForm>(async f =>
        {
            await act(f);
            if (f.Visible) f.Get<Button>("Cancel").PerformClick();
        });

        // A message box showing the text; it is closed.
        private static Step MessageBox(string text) => On<Form>(f => f.Close(), f => f.GetType().Name == "MessageBoxForm"
            && f.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance).Any(field => field.FieldType == typeof(string) && (string)field.GetValue(f) == text));

        [Fact]
        public void StartImportsPlgsAndLoadsTheBundleWhenThereIsNoLibrary()
        {
            NewUser();
            // A wrong key string and a key given as a number both yield the same error text.
            Assert.Contains("\"Invalid or unauthorized access.\"", Run("(loadLibraryForm \"LOCAL_KEY_PLACEHOLDER\")"));
            Assert.Contains("\"Invalid or unauthorized access.\"", Run("(loadLibraryForm 155454)"));
            Assert.Equal("0", Drive(Open, Close(async f =>
            {
                Assert.Equal(new[] { "Windows", "Doors" }, Items(f, "Lst1"));
                // With no library stored, the dialog loads the bundle: products 57, 59 and 60
                // under Windows and Doors.
                Assert.Equal(new[] { 57, 59, 60 }, f._ac915.ProductIds);
                await Task.CompletedTask;
            })).Trim());

            // Product ids left in the Plgs value are added to the library, the value is deleted,
            // and their files are fetched.
            RegistryUtil.SetReg(AppUtil.GetRegistryPath(), "Plgs", new[] { "58", "61" });
            Assert.Equal("0", Drive(Open, Close(async f => { Assert.Equal(new[] { 57, 58, 59, 60, 61 }, f._ac915.ProductIds.OrderBy(i => i)); await Task.CompletedTask; })).Trim());
            Assert.Null(RegistryUtil.GetReg(AppUtil.GetRegistryPath(), "Plgs"));
            Assert.True(File.Exists(Path.Combine(AppUtil.UserPath, "ac61.VLX")));

            // Plgs that leave the user's library empty: the bundle is loaded instead.
            var client = new CallBack(PortalFixture.LocalPass, 915, "1.7.0");
            // PostRequest runs on a pool thread, and this thread blocks until the portal has
            // answered.
            Task.Run(() => client.PostRequest("get_user_library_after_remove", new Reports(), new Dictionary<string, string> { { "act_prodids", "57 58 59 60 61" } })).Wait();
            // The portal adds only ids it lists, so 99 leaves the library empty and the dialog
            // falls back to the bundle.
            RegistryUtil.SetReg(AppUtil.GetRegistryPath(), "Plgs", new[] { "99" });
            Assert.Equal("0", Drive(Open, Close(async f => { Assert.Equal(new[] { 57, 59, 60 }, f._ac915.ProductIds); await Task.CompletedTask; })).Trim());
            Assert.Null(RegistryUtil.GetReg(AppUtil.GetRegistryPath(), "Plgs"));
        }

        [Fact]
        public void WithTheServerDownTheStatusDialogCancelsWithNoLibrary()
        {
            NewUser();
            // No portal answers at this address, so loading fails and the status dialog is
            // cancelled with code -1.
            Environment.SetEnvironmentVariable("TORVANEX_SERVER", "http://127.0.0.1:9");
            try
            {
                Assert.Equal("-1", Drive(Open, On<LibraryStatus>(async f =>
                {
                    await Until(() => f.Controls.Cast<Control>().Any(c => c.Text == "The library could not be loaded."));
                    f.CancelButton.PerformClick();
                })).Trim());
            }
            finally { Environment.SetEnvironmentVariable("TORVANEX_SERVER", _portal.Server); }
        }

        [Fact]
        public void BrowsingRefillsListsViewsAndUnits()
        {
            NewUser();
            Drive(Open, Close(async f =>
            {
                var ac = f._ac915;
                Assert.Equal(new[] { "Casement Window CW50" }, Items(f, "Lst5"));
                // Lst5iu holds the ids of the listed products that the dialog marks for an update.
                Assert.Equal(new[] { 57 }, ac.Lst5iu);
                // Deselecting the only product leaves ProdIdx[4] at 0, and the side view stays
                // available while the section view does not.
                f.Get<ListBox>("Lst5").SetSelected(0, false);
                Assert.Equal(0, ac.ProdIdx[4]);
                Assert.True(f.Get<RadioButton>("Side").Enabled);
                Assert.False(f.Get<RadioButton>("Sec").Enabled);

                f.Get<ListBox>("Lst1").SelectedIndex = 1;
                Assert.Equal(new[] { "Hinged" }, Items(f, "Lst2"));
                Assert.Equal(new[] { "Hinged Door HD80" }, Items(f, "Lst5"));
                // Hinged Door HD80 needs no update, so the list is empty, and its view buttons
                // differ from CW50's.
                Assert.Empty(ac.Lst5iu);
                Assert.False(f.Get<RadioButton>("Side").Enabled);
                f.Get<RadioButton>("Td").Checked = true;
                Assert.Equal("td", ac.CurrentView);
                Assert.NotNull(f.Get<PictureBox>("MainImage").Image);
                f.Get<RadioButton>("Inch").Checked = true;
                Assert.Equal("Inch", ac.Units);

                f.Get<ListBox>("Lst1").SelectedIndex = 0;
                // Choosing Sliding under Windows resets the view to plan and records the path 0,
                // 1, 0, 0, 0 in ProdIdx.
                f.Get<ListBox>("Lst2").SelectedIndex = 1;
                Assert.Equal(new[] { "Sliding Window SW60" }, Items(f, "Lst5"));
                Assert.Equal("plan", ac.CurrentView);
                Assert.Equal(new List<int> { 0, 1, 0, 0, 0 }, ac.ProdIdx);
                await Task.CompletedTask;
            }));
        }

        [Fact]
        public void SearchSelectsTheMatchingProduct()
        {
            NewUserWithBundle();
            // The private handler is called through reflection because a key press cannot be sent
            // to the text box directly.
            var keyDown = typeof(LibraryForm).GetMethod("TxtSearchBox_KeyDown", BindingFlags.NonPublic | BindingFlags.Instance);
            Drive(Open, Close(async f =>
            {
                // The search ignores case and selects Doors in Lst1 together with the matching
                // product.
                f.Get<TextBox>("TxtSearchBox").Text = "door hd80";
                keyDown.Invoke(f, new object[] { f, new KeyEventArgs(Keys.Enter) });
                Assert.Equal(1, f.Get<ListBox>("Lst1").SelectedIndex);
                Assert.Equal(new[] { "Hinged Door HD80" }, Items(f, "Lst5"));
                f.Get<TextBox>("TxtSearchBox").Text = "skylight";
                // BeginInvoke lets this step go on while the handler shows its message box; the
                // MessageBox step closes it, and Until waits until the dialog is the only open
                // form again with Doors still selected.
                BeginInvoke(f, () => keyDown.Invoke(f, new object[] { f, new KeyEventArgs(Keys.Enter) }));
                await Until(() => f.Get<ListBox>("Lst1").SelectedIndex == 1 && Application.OpenForms.Count == 1);
            }), MessageBox("No items match your search."));
        }

        private static void BeginInvoke(Control control, Action action) => control.BeginInvoke(action);

        [Fact]
        public void RunSavesTheChoicesAndWarmsUpAnOutdatedProduct()
        {
            NewUserWithBundle();
            // Without its file, product 60 is listed as needing an update and is fetched again
            // when Accept closes the dialog with 1.
            File.Delete(Path.Combine(AppUtil.UserPath, "ac60.VLX"));
            Assert.Equal("1", Drive(Open, On<LibraryForm>(f =>
            {
                f.Get<ListBox>("Lst1").SelectedIndex = 1;
                Assert.Equal(new[] { 60 }, f._ac915.Lst5iu);
                f.Get<RadioButton>("Elev").Checked = true;
                f.Get<Button>("Accept").PerformClick();
            })).Trim());
            Assert.True(File.Exists(Path.Combine(AppUtil.UserPath, "ac60.VLX")));
            // Accept stores the selected path, Doors first, and the chosen view under the tool's
            // key, and MM as the drawing's unit.
            Assert.Equal(new List<object> { 1, 0, 0, 0, 0 }, RegistryUtil.GetReg(AppUtil.GetRegistryPath(915), "prodidx"));
            Assert.Equal("elev", RegistryUtil.GetReg(AppUtil.GetRegistryPath(915), "cur_view"));
            Assert.Equal("MM", DictionaryUtil.GetRecX("UNIT_XR"));

            Drive(Open, Close(async f =>
            {
                f.Get<ListBox>("Lst1").SelectedIndex = 0;
                // With a preview image removed, Accept fetches it again and leaves the dialog
                // open; it is still visible after 1.5 s.
                File.Delete(Path.Combine(AppUtil.UserPath, "plan57.jpg"));
                f.Get<Button>("Accept").PerformClick();
                await Until(() => File.Exists(Path.Combine(AppUtil.UserPath, "plan57.jpg")));
                await Task.Delay(1500);
                Assert.True(f.Visible);
            }));
        }

        [Fact]
        public void SyncWebImportsTheUserLibrary()
        {
            NewUserWithBundle();
            var client = new CallBack(PortalFixture.LocalPass, 915, "1.7.0");
            // Adding 58 on the portal directly puts CW70 in the user's library, and Syncweb brings
            // it into the dialog.
            Task.Run(() => client.PostRequest("get_user_library_after_add", new Reports(), new Dictionary<string, string> { { "act_prodids", "58" } })).Wait();
            Drive(Open, Close(async f =>
            {
                f.Get<Button>("Syncweb").PerformClick();
                await Until(() => Items(f, "Lst5").Length == 2);
                Assert.Equal(new[] { "Casement Window CW50", "Casement Window CW70" }, Items(f, "Lst5"));
            }));

            // With every product removed on the portal, Syncweb reports an empty library and the
            // dialog closes with 0.
            Task.Run(() => client.PostRequest("get_user_library_after_remove", new Reports(), new Dictionary<string, string> { { "act_prodids", "57 58 59 60" } })).Wait();
            Assert.Equal("0", Drive(Open, On<LibraryForm>(f => f.Get<Button>("Syncweb").PerformClick()), MessageBox("Your library is empty.")).Trim());
        }

        [Fact]
        public void SyncDwgAddsTheDrawingsProducts()
        {
            NewUserWithBundle();
            // Two lines carry a ProdId$e tag with product 61 and 57; the third has no tag.
            Session.Open("LINE 0,0 1,1\nXDATA 1001 ProdId$e\nXDATA 1071 61\nLINE 1,1 2,2\nXDATA 1001 ProdId$e\nXDATA 1071 57\nLINE 2,2 3,3\n");
            Drive(Open, Close(async f =>
            {
                f.Get<Button>("Syncdwg").PerformClick();
                await Until(() => f._ac915.ProductIds.Contains(61));
                f.Get<ListBox>("Lst1").SelectedIndex = 1;
                // Product 61 adds the Thermal line beside Standard under Doors.
                Assert.Equal(new[] { "Standard", "Thermal" }, Items(f, "Lst4"));
                f.Get<Button>("Syncdwg").PerformClick();
                // A second sync finds every tagged product already in the library.
                await Until(() => f.Get<TextBox>("Stat").Text == "The drawing is 100% synced.");
                // A product that the portal doesn't list adds nothing, and its files are not fetched.
                Session.Open("LINE 3,3 4,4\nXDATA 1001 ProdId$e\nXDATA 1071 99\n");
                f.Get<Button>("Syncdwg").PerformClick();
                await Until(() => f.Get<TextBox>("Stat").Text == "Starting download...");
            }));
            // Leaves an empty drawing for the tests that follow.
            Session.Open("");
        }

        [Fact]
        public void RemoveToolsTakesTheSelectedProductsOut()
        {
            NewUserWithBundle();
            Drive(Open, Close(async f =>
            {
                f.Get<ListBox>("Lst1").SelectedIndex = 1;
                // HD80 is the only product under Doors, so removing it drops the Doors category
                // and deletes its files.
                f.Get<Button>("Remove").PerformClick();
                await Until(() => !f._ac915.ProductIds.Contains(60));
                Assert.Equal(new[] { "Windows" }, Items(f, "Lst1"));
                Assert.False(File.Exists(Path.Combine(AppUtil.UserPath, "ac60.VLX")));
            }));
        }

        [Fact]
        public void UpdateIconUpdatesTheProduct()
        {
            NewUserWithBundle();
            File.Delete(Path.Combine(AppUtil.UserPath, "ac59.VLX"));
            // OnMouseDown is called through reflection to click at a chosen point of the list.
            var mouseDown = typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance);
            Drive(Open, Close(async f =>
            {
                var list = f.Get<ListBox>("Lst5");
                // The clicks below aim at the first row: 12 pixels from the right edge at
                // mid-height for the update icon, and 4 pixels in from the top-left for a plain
                // click.
                var row = list.GetItemRectangle(0);
                // With the server down, the outdated CW50 keeps its files.
                Environment.SetEnvironmentVariable("TORVANEX_SERVER", "http://127.0.0.1:9");
                try
                {
                    mouseDown.Invoke(list, new object[] { new MouseEventArgs(MouseButtons.Left, 1, list.ClientRectangle.Width - 12, row.Top + row.Height / 2, 0) });
                    await Task.Delay(1500);
                }
                finally { Environment.SetEnvironmentVariable("TORVANEX_SERVER", _portal.Server); }
                Assert.True(File.Exists(Path.Combine(AppUtil.UserPath, "ac57.VLX")));
                Assert.Contains(57, f._ac915.Lst5iu);

                f.Get<ListBox>("Lst2").SelectedIndex = 1;
                Assert.Equal(new[] { 59 }, f._ac915.Lst5iu);
                // A click away from the icon leaves 59 marked; the click on the icon fetches its
                // file and clears the mark, while Lst5i still lists 59.
                mouseDown.Invoke(list, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 4, row.Top + 4, 0) });
                await Task.Delay(500);
                Assert.Contains(59, f._ac915.Lst5iu);
                mouseDown.Invoke(list, new object[] { new MouseEventArgs(MouseButtons.Left, 1, list.ClientRectangle.Width - 12, row.Top + row.Height / 2, 0) });
                await Until(() => !f._ac915.Lst5iu.Contains(59) && File.Exists(Path.Combine(AppUtil.UserPath, "ac59.VLX")));
                Assert.Equal(new[] { 59 }, f._ac915.Lst5i);
            }));
        }

        [Fact]
        public void ButtonsCloseWithTheirCodes()
        {
            NewUserWithBundle();
            // Each button closes with its own code: Boq 10, Drawtag 12, Drawtable 13 and Login 15.
            Assert.Equal("10", Drive(Open, On<LibraryForm>(f => f.Get<Button>("Boq").PerformClick())).Trim());
            List<int> tagged = null;
            Assert.Equal("12", Drive(Open, On<LibraryForm>(f =>
            {
                f.Get<ListBox>("Lst1").SelectedIndex = 1;
                f.Get<ListBox>("Lst4").SelectedIndex = 0;
                // Sa selects every product in Lst5; under Doors and Standard that is HD80 alone,
                // so Drawtag passes the id 60.
                f.Get<CheckBox>("Sa").Checked = true;
                Assert.Equal(1, f.Get<ListBox>("Lst5").SelectedItems.Count);
                f.Get<Button>("Drawtag").PerformClick();
                tagged = f._ac915.ProductIds;
            })).Trim());
            Assert.Equal(new[] { 60 }, tagged);
            Assert.Equal("13", Drive(Open, On<LibraryForm>(f => f.Get<Button>("Drawtable").PerformClick())).Trim());
            Assert.Equal("15", Drive(Open, On<LibraryForm>(f => f.Get<Button>("Login").PerformClick())).Trim());
            // The window's close box sends WM_SYSCOMMAND with SC_CLOSE, then WM_CLOSE.
            var wndProc = typeof(Form).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance);
            // Closing with the close box returns 0, as Cancel does.
            Assert.Equal("0", Drive(Open, On<LibraryForm>(f =>
            {
                wndProc.Invoke(f, new object[] { Message.Create(f.Handle, 0x0112, (IntPtr)0xF060, IntPtr.Zero) });
                wndProc.Invoke(f, new object[] { Message.Create(f.Handle, 0x0010, IntPtr.Zero, IntPtr.Zero) });
            })).Trim());
            Assert.Equal("0", Drive(Open, On<LibraryForm>(f =>
            {
                // Add and Help leave the dialog open; Logout closes it with 0 and deletes the
                // stored email.
                f.Get<Button>("Add").PerformClick();
                f.Get<Button>("Help").PerformClick();
                Assert.True(f.Visible);
                f.Get<Button>("Logout").PerformClick();
            })).Trim());
            Assert.Null(RegistryUtil.GetReg(AppUtil.GetRegistryPath(915), "user_email"));
        }

        [Fact]
        public void BlocksLibraryListsTheProductsBlocks()
        {
            NewUser();
            var client = new CallBack(PortalFixture.LocalPass, 915, "1.7.0");
            // The answer of the portal to adding 58 is stored as the registration response, so
            // AC915 has a library without the dialog.
            client.SetRegResponse(Task.Run(() => client.PostRequest("add_product_ids", new Reports(), new Dictionary<string, string> { { "act_prodids", "58" } })).Result);
            var ac915 = new AC915("localkey155454");
            // CW70 has two blocks with one image each; OK returns 1 and Cancel on product 57
            // returns 0.
            Assert.Equal(1, Drive(() => ac915.LoadBlocksLibraryForm(58), On<BlocksLibraryForm>(async f =>
            {
                var blocks = (ListView)f.Controls[0];
                await Until(() => blocks.Items.Count == 2);
                Assert.Equal(new[] { "CW70-A", "CW70-B" }, blocks.Items.Cast<ListViewItem>().Select(i => i.Text));
                Assert.Equal("Casement window CW70, one sash", blocks.Items[0].SubItems[1].Text);
                Assert.Equal(2, blocks.SmallImageList.Images.Count);
                f.AcceptButton.PerformClick();
            })));
            Assert.Equal(0, Drive(() => ac915.LoadBlocksLibraryForm(57), On<BlocksLibraryForm>(f => f.CancelButton.PerformClick())));
            Assert.Throws<UnauthorizedAccessException>(() => new AC915("LOCAL_KEY_PLACEHOLDER"));
        }
    }
}

namespace Tests
{
    /// <summary>
    /// Builds AC915 libraries by hand, without the portal, and checks the rules for indexes, lists
    /// and search on them.
    /// </summary>
    public class LibraryRuleTests
    {
        // A library entry: level n keeps its position at n*5-2 and its name at n*5-1; 21 is the product id.
        private static List<object> Entry(int[] positions, string[] names, int productId)
        {
            var entry = new List<object>();
            for (int level = 0; level < 5; level++)
                entry.AddRange(new object[] { names[level] == "ALL" ? "ALL" : "C", level == 4 ? productId : level * 100 + positions[level], 0, positions[level], names[level] });
            return entry;
        }

        private static AC915 Library(params List<object>[] entries)
        {
            Session.Run();
            var ac915 = new AC915("localkey155454");
            // Every level starts at its first item.
            ac915.Library = entries.Cast<object>().ToList();
            ac915.ProdIdx = new List<int> { 0, 0, 0, 0, 0 };
            return ac915;
        }

        private static readonly List<object> CW50 = Entry(new[] { 0, 0, 0, 0, 0 }, new[] { "Windows", "Casement", "Aluminium", "Standard", "Casement Window CW50" }, 57);
        private static readonly List<object> CW70 = Entry(new[] { 0, 0, 0, 0, 1 }, new[] { "Windows", "Casement", "Aluminium", "Standard", "Casement Window CW70" }, 58);
        /// <summary>
        /// CW50 a second time, under an ALL material at position 1 of level 2.
        /// </summary>
        private static readonly List<object> CW50All = Entry(new[] { 0, 0, 1, 0, 0 }, new[] { "Windows", "Casement", "ALL", "Standard", "Casement Window CW50" }, 57);
        private static readonly List<object> SW60 = Entry(new[] { 0, 1, 0, 0, 0 }, new[] { "Windows", "Sliding", "Aluminium", "Standard", "Sliding Window SW60" }, 59);
        private static readonly List<object> HD80 = Entry(new[] { 1, 0, 0, 0, 0 }, new[] { "Doors", "Hinged", "Aluminium", "Standard", "Hinged Door HD80" }, 60);

        [Fact]
        public void ValidateProdIdxKeepsTheLongestKnownPrefix()
        {
            var ac915 = Library(CW50, CW70, CW50All, SW60, HD80);
            // A path that reaches a product is kept as it is.
            Assert.Equal(new List<int> { 0, 0, 0, 0, 1 }, ac915.ValidateProdIdx(new List<int> { 0, 0, 0, 0, 1 }));
            // Level 2 has no position 3 under Doors and Hinged, so the path keeps 1, 0 and the
            // rest becomes 0.
            Assert.Equal(new List<int> { 1, 0, 0, 0, 0 }, ac915.ValidateProdIdx(new List<int> { 1, 0, 3, 0, 0 }));
            // No level-0 position 2 exists, so nothing is kept; with no library every path becomes
            // all zeros.
            Assert.Equal(new List<int> { 0, 0, 0, 0, 0 }, ac915.ValidateProdIdx(new List<int> { 2, 1, 0, 0, 0 }));
            ac915.Library = null;
            Assert.Equal(new List<int> { 0, 0, 0, 0, 0 }, ac915.ValidateProdIdx(new List<int> { 1, 0, 0, 0, 0 }));
        }

        [Fact]
        public void ListsFollowTheSelectedLevelsInPositionOrder()
        {
            var ac915 = Library(HD80, CW70, CW50All, SW60, CW50);
            // Lists follow the positions, not the entry order: HD80 comes first in the entries,
            // but Windows at position 0 is listed before Doors.
            Assert.Equal(new[] { "Windows", "Doors" }, ac915.ListBoxArray(1));
            Assert.Equal(new[] { "Casement", "Sliding" }, ac915.ListBoxArray(2));
            Assert.Equal(new[] { "Aluminium", "ALL" }, ac915.ListBoxArray(3));
            Assert.Equal(new[] { "Casement Window CW50", "Casement Window CW70" }, ac915.ListBoxArray(5));
            Assert.Equal(new List<int> { 57, 58 }, ac915.ListBox5i());
            // With ALL selected at level 2, only product 57 is under the current path.
            ac915.ProdIdx = new List<int> { 0, 0, 1, 0, 0 };
            Assert.Equal(new List<int> { 57 }, ac915.ListBox5i());
            ac915.ProdIdx = new List<int> { 1, 0, 0, 0, 0 };
            Assert.Equal(new[] { "Hinged Door HD80" }, ac915.ListBoxArray(5));
            ac915.Library = null;
            // With no library, ListBoxArray gives null while ListBox5i gives an empty list.
            Assert.Null(ac915.ListBoxArray(1));
            Assert.Empty(ac915.ListBox5i());
        }

        [Fact]
        public void SearchMatchesMostWordsAndFindsTheProduct()
        {
            var ac915 = Library(CW50, CW70, CW50All, SW60, HD80);
            // The name sharing the most words wins: CW70's shares window and cw70, two against one
            // for the others, and blue matches nothing. The match comes back in lowercase.
            Assert.Equal("casement window cw70", ac915.MatchProductNames("window CW70 blue"));
            Assert.Equal("sliding window sw60", ac915.MatchProductNames("SLIDING"));
            Assert.Equal("No items match your search.", ac915.MatchProductNames("skylight"));
            // The product name is matched regardless of case; a name with no match gives 0, and
            // with no library the result is null.
            Assert.Equal(60, ac915.GetProductId("HINGED door hd80"));
            Assert.Equal(0, ac915.GetProductId("skylight"));
            // The same list object is returned for 57's first entry, and an entry under ALL is
            // never returned, so a library with only CW50All gives null.
            Assert.Same(CW50, ac915.GetProductCategories(57));
            Assert.Null(Library(CW50All).GetProductCategories(57));
            ac915.Library = null;
            Assert.Null(ac915.GetProductId("Hinged Door HD80"));
            Assert.Equal("No items match your search.", ac915.MatchProductNames("hinged"));
        }
    }
}
