/*
 * Runs a modal dialog that drives a shared AC915 object through a five-level product catalogue.
 * Four category lists narrow a fifth product list, and a picture box shows the chosen product in
 * one of six views. A list click writes its index into _ac915.ProdIdx, passes it through
 * ValidateProdIdx, rebuilds Lst5i and repopulates every control through PopLibraryDlg, with
 * handlers detached so the reload does not re-enter them. Action buttons first save units, ProdIdx
 * and the current view to the registry and the drawing dictionary. Each then either awaits an
 * AC915 task that reports through the progress bar, or sets OutRes to a code and closes for the
 * caller to act on.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using Exception = Autodesk.AutoCAD.Runtime.Exception;
using GarveVia.Auxiliary;
using GarveVia.Object;
using Application = System.Windows.Forms.Application;
using MessageBox = System.Windows.Forms.MessageBox;


namespace MyLibrary.Forms
{
	public class LibraryForm : Form
	{
		#region Public Member

		/// <summary>
		/// Shared state that the form reads and mutates in place (ProdIdx, Lst5i, Lst5iu, Units,
		/// CurrentView, ProductIds), so every change made here is visible to the caller through the
		/// same object once the dialog closes.
		/// </summary>
		public AC915 _ac915;
		/// <summary>
		/// While the dialog is open this holds the product id at Lst5i[ProdIdx[4]]. On close it is
		/// overwritten with a code: 0 cancel, close box, logout or empty library; 1 accept; 10 Boq;
		/// 11 Qtf; 12 Drawtag; 13 Drawtable; 15 Login.
		/// </summary>
		public int OutRes { get; private set; }

		/// <summary>
		/// Drawn at the right edge of Lst5 rows whose product id is in Lst5iu. Update_Click
		/// hit-tests against the same width, height and 4-pixel margin, so the two rectangle
		/// calculations must stay alike.
		/// </summary>
		private Bitmap updateIcon;
		/// <summary>
		/// Holds the form's AcceptButton while the search box has focus, so TxtSearchBox_Leave can
		/// put it back.
		/// </summary>
		private IButtonControl originalAcceptButton;

		#endregion

		#region Private Member

		private string[] _listBoxNames;
		private string[] _controlsNames;
		/// <summary>
		/// Lower-case view keys. Capitalising the first letter gives the radio button name ("td"
		/// -&gt; "Td"), and appending a product id gives the image file name ("plan" and 42 -&gt;
		/// "plan42.jpg").
		/// </summary>
		private List<string> _viewNames;

		private System.ComponentModel.IContainer components = null;

		#endregion

		#region Private Field

		private TextBox category;
		private TextBox subCategory;
		private TextBox classification;
		private TextBox style;
		private TextBox cadtoolName;
		private Button Add;
		private Button Remove;
		private Button Accept;
		private Button Boq;
		private Button Drawtag;
		private Button Drawtable;
		private Button Syncdwg;
		private Button Syncweb;
		private Button Login;
		private Button Cancel;
		private Button Help;
		private Button Logout;
		private Button Qtf;
		private ProgressBar Progressbar;
		private TextBox Percent;
		private TextBox Stat;
		private PictureBox MainImage;
		private GroupBox groupBox1, unitBox, compleGroup;
		private TextBox Lk;
		private Label label1;
		private Label label2;
		private RadioButton Meter;
		private RadioButton Cm;
		private RadioButton MM;
		private RadioButton Inch;
		private RadioButton Plan;
		private RadioButton Elev;
		private RadioButton Side;
		private RadioButton Back;
		private RadioButton Sec;
		private RadioButton Td;
		private ListBox Lst1;
		private ListBox Lst2;
		private ListBox Lst3;
		private ListBox Lst4;
		private ListBox Lst5;
		private CheckBox Sa;
		private Button Act;
		private TextBox TxtSearchBox;

		#endregion

		#region Public Property

		public string[] ListBoxNames
		{
			get { return _listBoxNames; }
			set { _listBoxNames = value; }
		}

		public string[] ControlsNames
		{
			get { return _controlsNames; }
			set { _controlsNames = value; }
		}

		public List<string> ViewNames
		{
			get { return _viewNames; }
			set { _viewNames = value; }
		}

		#endregion

		#region Constructor

		/// <summary>
		/// Controls must exist before InitializeDialog fills them, and Lst5 is switched to owner
		/// draw afterwards. With no library loaded, OutRes keeps its default of 0.
		/// </summary>
		public LibraryForm(AC915 ac915)
		{
			_ac915 = ac915;

			InitializeComponent();
			InitializeDialog();
			InitializeCustomComponents();

			if (_ac915.Library != null)
			{
				OutRes = _ac915.Lst5i[_ac915.ProdIdx[4]];
			}
		}

		#endregion

		#region Public Method

		/// <summary>
		/// Qtf starts disabled. PopLibraryDlg then fills the lists, the preview and the unit radio
		/// button from the current _ac915 state.
		/// </summary>
		public void InitializeDialog()
		{
			ListBoxNames = new string[] { "Lst1", "Lst2", "Lst3", "Lst4", "Lst5" };
			ControlsNames = new string[] { "Lst1", "Lst2", "Lst3", "Lst4", "Lst5", "sa", "Add", "Remove", "Syncweb", "Syncdwg", "accept",
										  "Qtf", "Boq", "Drawtag", "Drawtable", "Meter", "Cm", "MM", "Inch", "Plan", "Elev", "Side", "Back", "Sec", "Td",
										  "Act", "Lk" };
			ViewNames = new List<string> { "plan", "elev", "side", "back", "sec", "td" };

			Qtf.Enabled = false;

			PopLibraryDlg();
		}

		private void InitializeCustomComponents()
		{
			// Load the update icon
			updateIcon = new Bitmap(Properties.Resources.Update);

			// With OwnerDrawFixed every row is painted by Lst5_DrawItem, and the 20-pixel height
			// replaces the designer's 16. MouseDown goes to Update_Click, which handles clicks on
			// the update icon.
			Lst5.DrawMode = DrawMode.OwnerDrawFixed;
			Lst5.DrawItem += Lst5_DrawItem;
			Lst5.ItemHeight = 20;
			Lst5.MouseDown += Update_Click;
		}

		/// <summary>
		/// Row e.Index is looked up in _ac915.Lst5i, so Lst5i must stay in step with Lst5's items;
		/// PopListBoxDlg and the handlers rebuild both together.
		/// </summary>
		private void Lst5_DrawItem(object sender, DrawItemEventArgs e)
		{
			ListBox listBox = sender as ListBox;
			if (listBox == null || e.Index < 0) return;

			// Get item text and associated update flag
			string itemText = listBox.Items[e.Index].ToString();
			int productId = _ac915.Lst5i[e.Index];

			// Draw the background
			e.DrawBackground();

			// Set up the icon size and padding
			int iconWidth = updateIcon.Width;
			int iconHeight = updateIcon.Height;

			// Calculate bounds for the text and icon
			Rectangle textBounds = new Rectangle(e.Bounds.Left, e.Bounds.Top, e.Bounds.Width - iconWidth - 4, e.Bounds.Height);
			// The text is narrowed by the icon width plus 4 pixels, and the icon is centred
			// vertically. Example with a 16-pixel icon in a 360x20 row: the text is 340 wide, and
			// the icon sits at Right-20, two pixels below the row top. The icon is drawn only when
			// the row's product id is in Lst5iu.
			Rectangle iconBounds = new Rectangle(e.Bounds.Right - iconWidth - 4, e.Bounds.Top + (e.Bounds.Height - iconHeight) / 2, iconWidth, iconHeight);

			// Draw the text
			e.Graphics.DrawString(itemText, e.Font, Brushes.Black, textBounds);

			// Draw the update icon if needed
			if (_ac915.Lst5iu.Contains(productId))
			{
				e.Graphics.DrawImage(updateIcon, iconBounds);
			}

			e.DrawFocusRectangle();
		}

		/// <summary>
		/// The lists come first so that ProdIdx[4] and OutRes settle, then the preview for that
		/// product, then the unit button. Units holds a radio button name as stored by
		/// UnitsRadioBtn_CheckedChanged; an unrecognised name checks nothing.
		/// </summary>
		public void PopLibraryDlg()
		{
			PopListBoxDlg();
			PopImagesDlg();
			CheckRadioButton(_ac915.Units);
		}

		public void PopListBoxDlg()
		{
			// Setting DataSource and SelectedIndex raises SelectedIndexChanged. Without detaching,
			// LstBox_SelectedIndexChanged would call PopLibraryDlg again in the middle of this
			// reload.
			DisableListBoxEventHandlers();

			for (int lstIdx = 1; lstIdx <= 5; lstIdx++)
			{
				// List k is filled from ListBoxArray(k) and gets its selection from ProdIdx[k-1].
				// A null or empty array leaves the list without a stored selection.
				var lstBoxItems = _ac915.ListBoxArray(lstIdx);

				if (lstIdx == 1)
				{
					Lst1.DataSource = lstBoxItems;

					if (lstBoxItems != null && (lstBoxItems.Length != 0))
						Lst1.SelectedIndex = _ac915.ProdIdx[0];
				}

				if (lstIdx == 2)
				{
					Lst2.DataSource = lstBoxItems;

					if (lstBoxItems != null && (lstBoxItems.Length != 0))
						Lst2.SelectedIndex = _ac915.ProdIdx[1];
				}

				if (lstIdx == 3)
				{
					Lst3.DataSource = lstBoxItems;

					if (lstBoxItems != null && (lstBoxItems.Length != 0))
						Lst3.SelectedIndex = _ac915.ProdIdx[2];
				}

				if (lstIdx == 4)
				{
					Lst4.DataSource = lstBoxItems;

					if (lstBoxItems != null && (lstBoxItems.Length != 0))
						Lst4.SelectedIndex = _ac915.ProdIdx[3];
				}

				if (lstIdx == 5)
				{
					Lst5.DataSource = lstBoxItems;

					// Lst5 allows multiple selection; -1 deselects every row before the stored
					// product index is applied.
					Lst5.SelectedIndex = -1;

					if (lstBoxItems != null && (lstBoxItems.Length != 0))
						Lst5.SelectedIndex = _ac915.ProdIdx[4];
				}
			}

			// While the dialog is open, OutRes follows the product currently selected in Lst5.
			if (_ac915.Library != null)
			{
				OutRes = _ac915.Lst5i[_ac915.ProdIdx[4]];
			}

			EnableListBoxEventHandlers();
		}

		/// <summary>
		/// Has three outcomes. With no library or no resource list, the image is cleared and all
		/// six view buttons are disabled. Otherwise a view is enabled only if the resources contain
		/// "{view}{prodid}.jpg". Example: if only elev42.jpg and td42.jpg exist and CurrentView is
		/// "plan", Elev and Td are enabled, CurrentView becomes "elev" (first in _viewNames order),
		/// and elev42.jpg is shown.
		/// </summary>
		public void PopImagesDlg()
		{
			// Detached so that CheckRadioButton below does not fire ViewsRadioBtn_CheckedChanged
			// and load the image a second time.
			DisableViewsRadioBtnEventHandlers();

			string ctrlName;

			if (_ac915.Library == null)
			{
				InsertImage("MainImage", null);

				foreach (string view in _viewNames)
				{
					ctrlName = char.ToUpper(view[0]) + view.Substring(1);

					EnableControl(ctrlName, false);
				}

				EnableViewsRadioBtnEventHandlers();
			}
			else
			{
				int prodid = _ac915.Lst5i[_ac915.ProdIdx[4]];

				List<string> resources = AppUtil.GetResources(prodid);

				if (resources == null)
				{
					InsertImage("MainImage", null);

					foreach (string view in _viewNames)
					{
						ctrlName = char.ToUpper(view[0]) + view.Substring(1);

						EnableControl(ctrlName, false);
					}

					EnableViewsRadioBtnEventHandlers();
				}
				else
				{
					List<string> viewsEnabled = new List<string>();

					foreach (string view in _viewNames)
					{
						string imageName = $"{view}{prodid}.jpg";

						if (resources.Contains(imageName))
						{
							viewsEnabled.Add(view);

							ctrlName = char.ToUpper(view[0]) + view.Substring(1);

							EnableControl(ctrlName, true);
						}
						else
						{
							ctrlName = char.ToUpper(view[0]) + view.Substring(1);

							EnableControl(ctrlName, false);
						}
					}

					if (viewsEnabled.Count == 0)
					{
						InsertImage("MainImage", null);
					}
					else
					{
						if (viewsEnabled.Contains(_ac915.CurrentView))
						{
							ctrlName = char.ToUpper(_ac915.CurrentView[0]) + _ac915.CurrentView.Substring(1);
						}
						else
						{
							// The saved view has no image for this product, so CurrentView is
							// moved to the first available view; the new value is what the
							// registry writes save later.
							_ac915.CurrentView = viewsEnabled[0];

							ctrlName = char.ToUpper(_ac915.CurrentView[0]) + _ac915.CurrentView.Substring(1);
						}

						CheckRadioButton(ctrlName);

						string imgName = $"{_ac915.CurrentView}{prodid}.jpg";

						SlideImage("MainImage", imgName);
					}

					EnableViewsRadioBtnEventHandlers();
				}
			}
		}

		/// <summary>
		/// AppUtil.GetLatestPath resolves the file name to a path. A null or empty result clears
		/// the picture instead of loading a file.
		/// </summary>
		private void SlideImage(string imageBoxName, string imageName)
		{
			string imagePath = AppUtil.GetLatestPath(imageName);

			if (!String.IsNullOrEmpty(imagePath))
			{
				InsertImage(imageBoxName, imagePath);
			}
			else
				InsertImage(imageBoxName, null);
		}

		/// <summary>
		/// Only "MainImage" maps to a picture box; any other name is logged and ignored. The old
		/// image is disposed before it is replaced, because an image from Image.FromFile keeps its
		/// file open until disposed. A null path only clears the picture.
		/// </summary>
		private void InsertImage(string imageBoxName, string imagePath)
		{
			PictureBox picturebox = null;

			switch (imageBoxName)
			{
				case "MainImage":
					picturebox = MainImage;
					break;
				default:
					Console.WriteLine("Unknown imageBoxName: " + imageBoxName);
					break;
			}

			if (picturebox != null)
			{
				if (picturebox.Image != null)
				{
					picturebox.Image.Dispose();
					picturebox.Image = null;
				}

				if (imagePath != null)
				{
					picturebox.Image = Image.FromFile(imagePath);
				}
			}
		}

		#endregion

		#region Control Function

		/// <summary>
		/// Maps a name to a control, comparing case-sensitively; unknown names do nothing. Three
		/// names differ from the fields: "Cell_1" is MainImage, "Imgbar" is Progressbar and
		/// "Toptext" is Stat.
		/// </summary>
		public void EnableControl(string controlName, bool status)
		{
			if (controlName == "Lst1")
			{
				Lst1.Enabled = status;
			}
			else if (controlName == "Lst2")
			{
				Lst2.Enabled = status;
			}
			else if (controlName == "Lst3")
			{
				Lst3.Enabled = status;
			}
			else if (controlName == "Lst4")
			{
				Lst4.Enabled = status;
			}
			else if (controlName == "Lst5")
			{
				Lst5.Enabled = status;
			}
			else if (controlName == "Sa")
			{
				Sa.Enabled = status;
			}
			else if (controlName == "Meter")
			{
				Meter.Enabled = status;
			}
			else if (controlName == "Cm")
			{
				Cm.Enabled = status;
			}
			else if (controlName == "MM")
			{
				MM.Enabled = status;
			}
			else if (controlName == "Inch")
			{
				Inch.Enabled = status;
			}
			else if (controlName == "Plan")
			{
				Plan.Enabled = status;
			}
			else if (controlName == "Elev")
			{
				Elev.Enabled = status;
			}
			else if (controlName == "Side")
			{
				Side.Enabled = status;
			}
			else if (controlName == "Back")
			{
				Back.Enabled = status;
			}
			else if (controlName == "Sec")
			{
				Sec.Enabled = status;
			}
			else if (controlName == "Td")
			{
				Td.Enabled = status;
			}
			else if (controlName == "Accept")
			{
				Accept.Enabled = status;
			}
			else if (controlName == "Cell_1")
			{
				MainImage.Enabled = status;
			}
			else if (controlName == "Login")
			{
				Login.Enabled = status;
			}
			else if (controlName == "Logout")
			{
				Logout.Enabled = status;
			}
			else if (controlName == "Syncweb")
			{
				Syncweb.Enabled = status;
			}
			else if (controlName == "Syncdwg")
			{
				Syncdwg.Enabled = status;
			}
			else if (controlName == "Remove")
			{
				Remove.Enabled = status;
			}
			else if (controlName == "Add")
			{
				Add.Enabled = status;
			}
			else if (controlName == "Boq")
			{
				Boq.Enabled = status;
			}
			else if (controlName == "Qtf")
			{
				Qtf.Enabled = status;
			}
			else if (controlName == "Drawtag")
			{
				Drawtag.Enabled = status;
			}
			else if (controlName == "Drawtable")
			{
				Drawtable.Enabled = status;
			}
			else if (controlName == "Lk")
			{
				Lk.Enabled = status;
			}
			else if (controlName == "Help")
			{
				Help.Enabled = status;
			}
			else if (controlName == "Imgbar")
			{
				Progressbar.Enabled = status;
			}
			else if (controlName == "Toptext")
			{
				Stat.Enabled = status;
			}
			else if (controlName == "Percent")
			{
				Percent.Enabled = status;
			}
		}

		// Function to update the progress bar and percentage
		public void UpdateProgressBar(int value, string message)
		{
			// Ensure the message is set to "Completed" when progress reaches 100%
			if (value == 100)
			{
				// Any caller passing 100 gets "Completed" in the status box whatever message it
				// sent, so callers that want their own text must set Stat.Text afterwards. Value
				// must lie within the bar's Minimum..Maximum, by default 0..100, or setting
				// Progressbar.Value throws.
				message = "Completed";
			}

			// Marshal to the UI thread if any of the controls requires it
			if (Progressbar.InvokeRequired || Percent.InvokeRequired || Stat.InvokeRequired)
			{
				// All three controls belong to the form's thread, so a single Invoke on the bar
				// updates them together. Reports from a Progress<T> created on the UI thread
				// already arrive there and take the else branch.
				Progressbar.Invoke(new Action(() =>
				{
					// Update the progress bar, percent label, and status label
					Progressbar.Value = value;
					Percent.Text = value.ToString() + "%";
					Stat.Text = message;
				}));
			}
			else
			{
				// Update the progress bar, percent label, and status label
				Progressbar.Value = value;
				Percent.Text = value.ToString() + "%";
				Stat.Text = message;
			}
		}

		/// <summary>
		/// MatchProductNames returns either a product name or a fixed message. The literal compared
		/// below must match that message exactly, or the message would be looked up as a product
		/// name.
		/// </summary>
		private void PerformSearch()
		{
			string searchWord = TxtSearchBox.Text;

			string foundString = _ac915.MatchProductNames(searchWord);

			if (foundString != "No items match your search.") 
			{
				int foundId = _ac915.GetProductId(foundString).Value;

				List<object> foundCategories = _ac915.GetProductCategories(foundId);

				if (foundCategories != null && foundCategories.Any())
				{
					// The category list is flat, and the indices for levels 1 to 5 sit at
					// positions 3, 8, 13, 18 and 23, one every five entries. After storing them,
					// the same validate, rebuild and repopulate steps as a list click move every
					// list to the found product.
					_ac915.ProdIdx[0] = (int)foundCategories[3];
					_ac915.ProdIdx[1] = (int)foundCategories[8];
					_ac915.ProdIdx[2] = (int)foundCategories[13];
					_ac915.ProdIdx[3] = (int)foundCategories[18];
					_ac915.ProdIdx[4] = (int)foundCategories[23];

					_ac915.ProdIdx = _ac915.ValidateProdIdx(_ac915.ProdIdx);

					_ac915.Lst5i = _ac915.ListBox5i();

					PopLibraryDlg();
				}
			}
			else
			{
				MessageBox.Show(foundString);
			}
		}

		/// <summary>
		/// Removing a handler that is not attached does nothing, but adding one twice makes it fire
		/// twice. Each EnableListBoxEventHandlers call must therefore follow a Disable, starting
		/// from the single attachment made in InitializeComponent.
		/// </summary>
		public void DisableListBoxEventHandlers()
		{
			Lst1.SelectedIndexChanged -= LstBox_SelectedIndexChanged;
			Lst2.SelectedIndexChanged -= LstBox_SelectedIndexChanged;
			Lst3.SelectedIndexChanged -= LstBox_SelectedIndexChanged;
			Lst4.SelectedIndexChanged -= LstBox_SelectedIndexChanged;
			Lst5.SelectedIndexChanged -= Lst5_SelectedIndexChanged;
		}

		public void EnableListBoxEventHandlers()
		{
			Lst1.SelectedIndexChanged += LstBox_SelectedIndexChanged;
			Lst2.SelectedIndexChanged += LstBox_SelectedIndexChanged;
			Lst3.SelectedIndexChanged += LstBox_SelectedIndexChanged;
			Lst4.SelectedIndexChanged += LstBox_SelectedIndexChanged;
			Lst5.SelectedIndexChanged += Lst5_SelectedIndexChanged;
		}

		/// <summary>
		/// Returns -1 for an unknown name, which is the same value as a list with no selection.
		/// </summary>
		public int GetSelectedIndex(string listName)
		{
			if (listName == "Lst1")
			{
				return Lst1.SelectedIndex;
			}
			else if (listName == "Lst2")
			{
				return Lst2.SelectedIndex;
			}
			else if (listName == "Lst3")
			{
				return Lst3.SelectedIndex;
			}
			else if (listName == "Lst4")
			{
				return Lst4.SelectedIndex;
			}
			else if (listName == "Lst5")
			{
				return Lst5.SelectedIndex;
			}

			return -1;
		}

		/// <summary>
		/// Must stay paired with EnableViewsRadioBtnEventHandlers for the same reason as the list
		/// handlers: a second += without a -= doubles the calls.
		/// </summary>
		public void DisableViewsRadioBtnEventHandlers()
		{
			Plan.CheckedChanged -= ViewsRadioBtn_CheckedChanged;
			Elev.CheckedChanged -= ViewsRadioBtn_CheckedChanged;
			Side.CheckedChanged -= ViewsRadioBtn_CheckedChanged;
			Back.CheckedChanged -= ViewsRadioBtn_CheckedChanged;
			Sec.CheckedChanged -= ViewsRadioBtn_CheckedChanged;
			Td.CheckedChanged -= ViewsRadioBtn_CheckedChanged;
		}

		public void EnableViewsRadioBtnEventHandlers()
		{
			Plan.CheckedChanged += ViewsRadioBtn_CheckedChanged;
			Elev.CheckedChanged += ViewsRadioBtn_CheckedChanged;
			Side.CheckedChanged += ViewsRadioBtn_CheckedChanged;
			Back.CheckedChanged += ViewsRadioBtn_CheckedChanged;
			Sec.CheckedChanged += ViewsRadioBtn_CheckedChanged;
			Td.CheckedChanged += ViewsRadioBtn_CheckedChanged;
		}

		/// <summary>
		/// Checking a radio button unchecks the others in the same container. The unit buttons sit
		/// in unitBox and the view buttons sit directly on the form, so the two sets never clear
		/// each other. Checking a unit button also fires UnitsRadioBtn_CheckedChanged, which writes
		/// the same name back to Units.
		/// </summary>
		public void CheckRadioButton(string btnName)
		{
			if (btnName == "Meter")
			{
				Meter.Checked = true;
			}
			else if (btnName == "Cm")
			{
				Cm.Checked = true;
			}
			else if (btnName == "MM")
			{
				MM.Checked = true;
			}
			else if (btnName == "Inch")
			{
				Inch.Checked = true;
			}
			else if (btnName == "Plan")
			{
				Plan.Checked = true;
			}
			else if (btnName == "Elev")
			{
				Elev.Checked = true;
			}
			else if (btnName == "Side")
			{
				Side.Checked = true;
			}
			else if (btnName == "Back")
			{
				Back.Checked = true;
			}
			else if (btnName == "Sec")
			{
				Sec.Checked = true;
			}
			else if (btnName == "Td")
			{
				Td.Checked = true;
			}
		}

		#endregion
		#region Event Handler

		// Event handler for ListBox item changes
		private void LstBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Shared by Lst1 to Lst4, with the control's Name choosing the ProdIdx slot. Lst5iu is
			// rebuilt as well, so update icons match the new product list. PopLibraryDlg detaches
			// this handler while it reloads the lists.
			var listBox = sender as ListBox;

			if (listBox != null)
			{
				switch (listBox.Name)
				{
					case "Lst1":
						_ac915.ProdIdx[0] = listBox.SelectedIndex;
						break;
					case "Lst2":
						_ac915.ProdIdx[1] = listBox.SelectedIndex;
						break;
					case "Lst3":
						_ac915.ProdIdx[2] = listBox.SelectedIndex;
						break;
					case "Lst4":
						_ac915.ProdIdx[3] = listBox.SelectedIndex;
						break;
				}

				_ac915.ProdIdx = _ac915.ValidateProdIdx(_ac915.ProdIdx);

				_ac915.Lst5i = _ac915.ListBox5i();

				_ac915.Lst5iu = _ac915.ListBox5iu();

				PopLibraryDlg();
			}
		}

		private void Lst5_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Deselecting the last selected row leaves no index, and the stored one is kept.
			if (sender is ListBox && Lst5.SelectedIndex >= 0)
			{
				// In a multi-select list SelectedIndex is the lowest selected row, so with several
				// rows selected the preview and OutRes follow the first of them.
				_ac915.ProdIdx[4] = Lst5.SelectedIndex;

				_ac915.Lst5i = _ac915.ListBox5i();

				PopImagesDlg();

				OutRes = _ac915.Lst5i[_ac915.ProdIdx[4]];
			}
		}

		/// <summary>
		/// A click acts only when it falls inside the update icon of a row whose product id is in
		/// Lst5iu. The rectangle is rebuilt from the list's client width and the row's bounds, to
		/// match where Lst5_DrawItem drew it.
		/// </summary>
		private async void Update_Click(object sender, MouseEventArgs e)
		{
			int index = Lst5.IndexFromPoint(e.Location);

			if (index != ListBox.NoMatches)
			{
				int iconWidth = updateIcon.Width;
				int iconHeight = updateIcon.Height;
				Rectangle iconRect = new Rectangle(
					Lst5.ClientRectangle.Width - iconWidth - 4,
					Lst5.GetItemRectangle(index).Top + (Lst5.GetItemRectangle(index).Height - iconHeight) / 2,
					iconWidth,
					iconHeight);

				if (iconRect.Contains(e.Location))
				{
					int productId = _ac915.Lst5i[index];

					if (_ac915.Lst5iu.Contains(productId))
					{
						// Created on the UI thread, so each report is posted back to it and
						// UpdateProgressBar runs there.
						var reportReceiver = new Progress<ReportFormat>(report =>
						{
							// Handle the progress report
							UpdateProgressBar(report.Percent, report.Msg);
						});

						// Save variables to registry, which the import reloads, as the other actions do.
						RegistryUtil.SetReg(AppUtil.GetRegistryPath(null), "*units", _ac915.Units);
						RegistryUtil.SetReg(AppUtil.GetRegistryPath(_ac915.ToolId), "prodidx", _ac915.ProdIdx);
						RegistryUtil.SetReg(AppUtil.GetRegistryPath(_ac915.ToolId), "cur_view", _ac915.CurrentView);
						DictionaryUtil.SetRecX("UNIT_XR", _ac915.Units);

						int? status = await _ac915.UpdateProductId(productId, reportReceiver);

						// Success is signalled by the returned id equalling the product id. The id
						// then leaves Lst5iu, and Invalidate repaints the list so the row loses
						// its icon; any other status leaves the icon in place.
						if (status == productId)
						{
							_ac915.Lst5iu.Remove(productId);

							PopImagesDlg();

							Lst5.Invalidate();
						}
					}
				}
			}
		}


		/// <summary>
		/// CheckedChanged fires both for the button being unchecked and for the one being checked;
		/// only the checked one is stored, by its Name (for example "MM").
		/// </summary>
		private void UnitsRadioBtn_CheckedChanged(object sender, EventArgs e)
		{
			var rButton = sender as RadioButton;

			if (rButton != null && rButton.Checked)
				_ac915.Units = rButton.Name;
		}

		private void ViewsRadioBtn_CheckedChanged(object sender, EventArgs e)
		{
			var rButton = sender as RadioButton;

			if (rButton != null && rButton.Checked)
			{
				// Lower-cases the first letter of the Name ("Td" -> "td") to rebuild the image
				// name, for example "td42.jpg". No resource check is made here; SlideImage clears
				// the picture if no path is found.
				_ac915.CurrentView = Char.ToLower(rButton.Name[0]) + rButton.Name.Substring(1);
				int prodid = _ac915.Lst5i[_ac915.ProdIdx[4]];
				string imgName = $"{_ac915.CurrentView}{prodid}.jpg";

				SlideImage("MainImage", imgName);
			}
		}

		private void Sa_CheckedChanged(object sender, EventArgs e)
		{
			CheckBox checkBox = sender as CheckBox;

			if (checkBox != null)
			{
				// Detached so that selecting each row does not move ProdIdx[4] and reload the
				// preview once per row. BeginUpdate and EndUpdate hold back repainting until the
				// loop ends.
				Lst5.SelectedIndexChanged -= Lst5_SelectedIndexChanged;

				Lst5.BeginUpdate();

				if (checkBox.Checked)
				{
					for (int i = 0; i < Lst5.Items.Count; i++)
					{
						Lst5.SetSelected(i, true);
					}
				}
				else
				{
					for (int i = 0; i < Lst5.Items.Count; i++)
					{
						Lst5.SetSelected(i, false);
					}

					// After everything is cleared, the stored product is selected again, so the
					// preview and ProdIdx[4] still agree with the list.
					Lst5.SelectedIndex = _ac915.ProdIdx[4];
				}

				Lst5.EndUpdate();

				Lst5.SelectedIndexChanged += Lst5_SelectedIndexChanged;
			}
		}

		/// <summary>
		/// The state is saved before the await. The dialog closes with 1 only when WarmUpProductId
		/// returns the same product id; on any other result it stays open and shows the reported
		/// progress.
		/// </summary>
		private async void Accept_Click(object sender, EventArgs e)
		{
			var reportReceiver = new Progress<ReportFormat>(report =>
			{
				// Handle the progress report
				UpdateProgressBar(report.Percent, report.Msg);
			});

			// Save variables to registry.
			RegistryUtil.SetReg(AppUtil.GetRegistryPath(null), "*units", _ac915.Units);
			RegistryUtil.SetReg(AppUtil.GetRegistryPath(_ac915.ToolId), "prodidx", _ac915.ProdIdx);
			RegistryUtil.SetReg(AppUtil.GetRegistryPath(_ac915.ToolId), "cur_view", _ac915.CurrentView);

			// Save variables to dictionary.
			DictionaryUtil.SetRecX("UNIT_XR", _ac915.Units);

			// Acquire the image that will be inserted to the drawing.
			int prodid = _ac915.Lst5i[_ac915.ProdIdx[4]];

			int? status = await _ac915.WarmUpProductId(prodid, reportReceiver);

			if (status == prodid)
			{
				OutRes = 1;

				Close();
			}
		}

		private void Login_Click(object sender, EventArgs e)
		{
			OutRes = 15;

			Close();
		}

		/// <summary>
		/// Deletes the stored user_email entry for this tool, then closes with code 0 like Cancel.
		/// </summary>
		private void Logout_Click(object sender, EventArgs e)
		{
			// Remove reg(user_email).
			RegistryUtil.DelReg(AppUtil.GetRegistryPath(_ac915.ToolId), "user_email");

			OutRes = 0;

			Close();
		}

		/// <summary>
		/// A status of 80 means the import succeeded; the lists are then reloaded from the new
		/// library. Any other status leaves the dialog as it was.
		/// </summary>
		private async void Syncweb_Click(object sender, EventArgs e)
		{
			var reportReceiver = new Progress<ReportFormat>(report =>
			{
				// Handle the progress report
				UpdateProgressBar(report.Percent, report.Msg);
			});

			// Save variables to registry.
			RegistryUtil.SetReg(AppUtil.GetRegistryPath(null), "*units", _ac915.Units);
			RegistryUtil.SetReg(AppUtil.GetRegistryPath(_ac915.ToolId), "prodidx", _ac915.ProdIdx);
			RegistryUtil.SetReg(AppUtil.GetRegistryPath(_ac915.ToolId), "cur_view", _ac915.CurrentView);

			// Save variables to dictionary.
			DictionaryUtil.SetRecX("UNIT_XR", _ac915.Units);

			int? status = await _ac915.ImportUserLibrary(reportReceiver);

			if (status == 80)
			{
				PopLibraryDlg();

				if (_ac915.Library == null)
				{
					// An empty library leaves nothing to browse, so the dialog closes with 0
					// before the message is shown.
					OutRes = 0;

					Close();

					// Ensure the message box appears on top
					Application.DoEvents();

					MessageBox.Show("Your library is empty.", "Library Empty", MessageBoxButtons.OK, MessageBoxIcon.Information);
				}
			}
		}

		/// <summary>
		/// Collects the ids of drawing entities that carry "ProdId$e" xdata and are missing from
		/// the library, skipping 0 and duplicates, then sends them joined by spaces (for example
		/// "101 205"). A status of 60 means success, after which AC915 is reinitialised and the
		/// lists are reloaded.
		/// </summary>
		private async void Syncdwg_Click(object sender, EventArgs e)
		{
			var reportReceiver = new Progress<ReportFormat>(report =>
			{
				// Handle the progress report
				UpdateProgressBar(report.Percent, report.Msg);
			});

			StringBuilder productIdStringBuilder = new StringBuilder();

			// Save variables to registry.
			RegistryUtil.SetReg(AppUtil.GetRegistryPath(null), "*units", _ac915.Units);
			RegistryUtil.SetReg(AppUtil.GetRegistryPath(_ac915.ToolId), "prodidx", _ac915.ProdIdx);
			RegistryUtil.SetReg(AppUtil.GetRegistryPath(_ac915.ToolId), "cur_view", _ac915.CurrentView);

			// Save variables to dictionary.
			DictionaryUtil.SetRecX("UNIT_XR", _ac915.Units);

			// Fetch all product IDs from the library
			List<int> libraryProductIds = _ac915.GetProductIds();

			List<int> dwgProductIds = new List<int>();

			SelectionSet dwgProductObjectSet = ObjectSelection.XFilterByXData("ProdId$e");

			if (dwgProductObjectSet != null)
			{
				foreach (ObjectId objId in dwgProductObjectSet.GetObjectIds())
				{
					// Each entity is read in its own short transaction, opened for read only;
					// committing ends it without writing anything.
					using (Transaction tr = objId.Database.TransactionManager.StartTransaction())
					{
						Entity entity = tr.GetObject(objId, OpenMode.ForRead) as Entity;

						AcObject acObject = new AcObject(entity);

						int productId = acObject.ProductId;

						if (productId != 0)
						{
							if (!libraryProductIds.Contains(productId))
							{
								if (!dwgProductIds.Contains(productId))
								{
									dwgProductIds.Add(productId);
								}
							}
						}

						tr.Commit();
					}
				}

				if (dwgProductIds != null && dwgProductIds.Count > 0)
				{
					foreach (var productId in dwgProductIds)
					{
						productIdStringBuilder.Append(productId).Append(" ");
					}

					string productIdString = productIdStringBuilder.ToString().Trim();

					// Perform your asynchronous operation
					int? status = await _ac915.ImportUserLibraryAfterAdd(productIdString, reportReceiver);

					// Continue with further operations based on the result
					if (status == 60)
					{
						_ac915.InitiateParameters();
						PopLibraryDlg();
					}
				}
				else
				{
					// Reached when every product in the drawing is already in the library, or when
					// no entity was selected.
					UpdateProgressBar(100, "The drawing is 100% synced.");
					// UpdateProgressBar shows "Completed" at 100, so the sync message is set after it.
					Stat.Text = "The drawing is 100% synced.";
				}
			}
			else
			{
				UpdateProgressBar(100, "The drawing is 100% synced.");
				Stat.Text = "The drawing is 100% synced.";
			}
		}

		/// <summary>
		/// Sends the product ids of every selected Lst5 row, joined by spaces, to
		/// ImportUserLibraryAfterRemove. Indices outside Lst5i are skipped. A status of 70 means
		/// success, after which AC915 is reinitialised and the lists are reloaded.
		/// </summary>
		private async void Remove_Click(object sender, EventArgs e)
		{
			var reportReceiver = new Progress<ReportFormat>(report =>
			{
				// Handle the progress report
				UpdateProgressBar(report.Percent, report.Msg);
			});

			StringBuilder productIdStringBuilder = new StringBuilder();

			// Save variables to registry.
			RegistryUtil.SetReg(AppUtil.GetRegistryPath(null), "*units", _ac915.Units);
			RegistryUtil.SetReg(AppUtil.GetRegistryPath(_ac915.ToolId), "prodidx", _ac915.ProdIdx);
			RegistryUtil.SetReg(AppUtil.GetRegistryPath(_ac915.ToolId), "cur_view", _ac915.CurrentView);

			// Save variables to dictionary.
			DictionaryUtil.SetRecX("UNIT_XR", _ac915.Units);

			// Fetch the selected indices from your list box
			List<int> selectedIndices = new List<int>();

			// Using foreach to iterate over SelectedIndices
			foreach (int index in Lst5.SelectedIndices)
			{
				selectedIndices.Add(index);
			}

			// Concatenate the actual product IDs
			foreach (int index in selectedIndices)
			{
				if (index >= 0 && index < _ac915.Lst5i.Count)
				{
					int productId = _ac915.Lst5i[index];
					productIdStringBuilder.Append(productId).Append(" ");
				}
			}

			string productIdString = productIdStringBuilder.ToString().Trim();

			// Perform your asynchronous operation
			int? status = await _ac915.ImportUserLibraryAfterRemove(productIdString, reportReceiver);

			// Continue with further operations based on the result
			if (status == 70)
			{
				_ac915.InitiateParameters();
				PopLibraryDlg();

				if (_ac915.Library == null)
				{
					OutRes = 0;

					Close();

					// Ensure the message box appears on top
					Application.DoEvents();

					MessageBox.Show("Your library is empty.", "Library Empty", MessageBoxButtons.OK, MessageBoxIcon.Information);
				}
			}
		}

		/// <summary>
		/// Opens the account page in the default browser through the shell. A failure is only
		/// written to the console, and the dialog stays open.
		/// </summary>
		private void Add_Click(object sender, EventArgs e)
		{
			try
			{
				// Open the account web page.
				Process.Start(new ProcessStartInfo
				{
					FileName = "https://www.toolvendor.example/my-account/",
					UseShellExecute = true
				});
			}
			catch (System.Exception ex)
			{
				Console.WriteLine("An error occurred while trying to open the URL: " + ex.Message);
			}
		}

		private void Boq_Click_dev00(object sender, EventArgs e)
		{
			try
			{
				// Open a web page.
				Process.Start(new ProcessStartInfo
				{
					FileName = "https://www.toolvendor.example/bill-of-quantities/",
					UseShellExecute = true
				});
			}
			catch (System.Exception ex)
			{
				Console.WriteLine("An error occurred while trying to open the URL: " + ex.Message);
			}
		}

		/// <summary>
		/// Does no work itself: it saves the state and closes with 10, and the caller runs the bill
		/// of quantities from the saved values.
		/// </summary>
		private void Boq_Click(object sender, EventArgs e)
		{
			// Save variables to registry.
			RegistryUtil.SetReg(AppUtil.GetRegistryPath(null), "*units", _ac915.Units);
			RegistryUtil.SetReg(AppUtil.GetRegistryPath(_ac915.ToolId), "prodidx", _ac915.ProdIdx);
			RegistryUtil.SetReg(AppUtil.GetRegistryPath(_ac915.ToolId), "cur_view", _ac915.CurrentView);

			// Save variables to dictionary.
			DictionaryUtil.SetRecX("UNIT_XR", _ac915.Units);

			OutRes = 10;

			Close();
		}

		/// <summary>
		/// Same pattern with code 11; this button starts disabled in InitializeDialog.
		/// </summary>
		private void Qtf_Click(object sender, EventArgs e)
		{
			// Save variables to registry.
			RegistryUtil.SetReg(AppUtil.GetRegistryPath(null), "*units", _ac915.Units);
			RegistryUtil.SetReg(AppUtil.GetRegistryPath(_ac915.ToolId), "prodidx", _ac915.ProdIdx);
			RegistryUtil.SetReg(AppUtil.GetRegistryPath(_ac915.ToolId), "cur_view", _ac915.CurrentView);

			// Save variables to dictionary.
			DictionaryUtil.SetRecX("UNIT_XR", _ac915.Units);

			OutRes = 11;

			Close();
		}

		private void Drawtag_Click(object sender, EventArgs e)
		{
			// Save variables to registry.
			RegistryUtil.SetReg(AppUtil.GetRegistryPath(null), "*units", _ac915.Units);
			RegistryUtil.SetReg(AppUtil.GetRegistryPath(_ac915.ToolId), "prodidx", _ac915.ProdIdx);
			RegistryUtil.SetReg(AppUtil.GetRegistryPath(_ac915.ToolId), "cur_view", _ac915.CurrentView);

			// Save variables to dictionary.
			DictionaryUtil.SetRecX("UNIT_XR", _ac915.Units);

			// A fresh list is filled with the product ids of every selected row, in ascending
			// index order, for the caller to tag after the dialog closes with 12.
			_ac915.ProductIds = new List<int>();

			foreach (int index in Lst5.SelectedIndices)
			{
				_ac915.ProductIds.Add(_ac915.Lst5i[index]);
			}

			OutRes = 12;

			Close();
		}

		private void Drawtable_Click(object sender, EventArgs e)
		{
			// Save variables to registry.
			RegistryUtil.SetReg(AppUtil.GetRegistryPath(null), "*units", _ac915.Units);
			RegistryUtil.SetReg(AppUtil.GetRegistryPath(_ac915.ToolId), "prodidx", _ac915.ProdIdx);
			RegistryUtil.SetReg(AppUtil.GetRegistryPath(_ac915.ToolId), "cur_view", _ac915.CurrentView);

			// Save variables to dictionary.
			DictionaryUtil.SetRecX("UNIT_XR", _ac915.Units);

			// Same collection of selected product ids as Drawtag_Click, but the caller receives
			// code 13.
			_ac915.ProductIds = new List<int>();

			foreach (int index in Lst5.SelectedIndices)
			{
				_ac915.ProductIds.Add(_ac915.Lst5i[index]);
			}

			OutRes = 13;

			Close();
		}

		private void Act_Click(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// This button is also the form's CancelButton, so pressing Esc runs this handler and
		/// closes with 0.
		/// </summary>
		private void Cancel_Click(object sender, EventArgs e)
		{
			OutRes = 0;

			Close();
		}

		/// <summary>
		/// The window's close box (WM_SYSCOMMAND with SC_CLOSE) closes the dialog as Cancel does,
		/// so OutRes holds a code and not the product id.
		/// </summary>
		protected override void WndProc(ref Message m)
		{
			if (m.Msg == 0x0112 && ((int)m.WParam & 0xFFF0) == 0xF060)
			{
				OutRes = 0;
			}
			base.WndProc(ref m);
		}

		private void Help_Click(object sender, EventArgs e)
		{
			try
			{
				Process.Start(new ProcessStartInfo
				{
					FileName = "https://www.toolvendor.example/get-started/",
					UseShellExecute = true
				});
			}
			catch (System.Exception ex)
			{
				Console.WriteLine("An error occurred while trying to open the URL: " + ex.Message);
			}
		}

		private void Cell_1_Click(object sender, EventArgs e)
		{

		}

		/// <summary>
		/// Enter runs the search; SuppressKeyPress keeps the key from reaching the text box as
		/// input.
		/// </summary>
		private void TxtSearchBox_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Enter)
			{
				e.SuppressKeyPress = true;
				e.Handled = true;
				PerformSearch();
			}
		}

		/// <summary>
		/// With AcceptButton cleared, Enter in the search box no longer clicks Accept (RUN) and
		/// closes the dialog.
		/// </summary>
		private void TxtSearchBox_Enter(object sender, EventArgs e)
		{
			// Store the original accept button
			originalAcceptButton = this.AcceptButton;

			// Temporarily disable the accept button
			this.AcceptButton = null;
		}

		private void TxtSearchBox_Leave(object sender, EventArgs e)
		{
			// Restore the original accept button
			this.AcceptButton = originalAcceptButton;
		}

		#endregion
		#region Dispose

		/// <summary>
		/// Releases the designer container's components, the preview image, which keeps its file
		/// open, and the update icon before the base form cleanup.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			if (disposing)
			{
				MainImage.Image?.Dispose();
				updateIcon?.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion
		#region Windows Form Designer generated code

		/// <summary>
		/// Creates and lays out the controls and attaches each event handler once; the
		/// Enable/Disable handler pairs detach and reattach these same attachments. It also sets
		/// Lst5 to MultiExtended and makes Accept and Cancel the form's Enter and Esc buttons.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LibraryForm));
            this.Lst1 = new System.Windows.Forms.ListBox();
            this.Lst2 = new System.Windows.Forms.ListBox();
            this.Lst3 = new System.Windows.Forms.ListBox();
            this.Lst4 = new System.Windows.Forms.ListBox();
            this.Lst5 = new System.Windows.Forms.ListBox();
            this.category = new System.Windows.Forms.TextBox();
            this.subCategory = new System.Windows.Forms.TextBox();
            this.classification = new System.Windows.Forms.TextBox();
            this.style = new System.Windows.Forms.TextBox();
            this.cadtoolName = new System.Windows.Forms.TextBox();
            this.unitBox = new System.Windows.Forms.GroupBox();
            this.Inch = new System.Windows.Forms.RadioButton();
            this.MM = new System.Windows.Forms.RadioButton();
            this.Cm = new System.Windows.Forms.RadioButton();
            this.Meter = new System.Windows.Forms.RadioButton();
            this.Plan = new System.Windows.Forms.RadioButton();
            this.Elev = new System.Windows.Forms.RadioButton();
            this.Side = new System.Windows.Forms.RadioButton();
            this.Back = new System.Windows.Forms.RadioButton();
            this.Sec = new System.Windows.Forms.RadioButton();
            this.Td = new System.Windows.Forms.RadioButton();
            this.Accept = new System.Windows.Forms.Button();
            this.Progressbar = new System.Windows.Forms.ProgressBar();
            this.compleGroup = new System.Windows.Forms.GroupBox();
            this.Percent = new System.Windows.Forms.TextBox();
            this.Stat = new System.Windows.Forms.TextBox();
            this.Syncweb = new System.Windows.Forms.Button();
            this.Login = new System.Windows.Forms.Button();
            this.Syncdwg = new System.Windows.Forms.Button();
            this.Cancel = new System.Windows.Forms.Button();
            this.Add = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.Act = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.Lk = new System.Windows.Forms.TextBox();
            this.Remove = new System.Windows.Forms.Button();
            this.MainImage = new System.Windows.Forms.PictureBox();
            this.Qtf = new System.Windows.Forms.Button();
            this.Boq = new System.Windows.Forms.Button();
            this.Sa = new System.Windows.Forms.CheckBox();
            this.Drawtag = new System.Windows.Forms.Button();
            this.Drawtable = new System.Windows.Forms.Button();
            this.Help = new System.Windows.Forms.Button();
            this.Logout = new System.Windows.Forms.Button();
            this.TxtSearchBox = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.unitBox.SuspendLayout();
            this.compleGroup.SuspendLayout();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.MainImage)).BeginInit();
            this.SuspendLayout();
            // 
            // Lst1
            // 
            this.Lst1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Lst1.FormattingEnabled = true;
            this.Lst1.ItemHeight = 16;
            this.Lst1.Location = new System.Drawing.Point(10, 28);
            this.Lst1.Margin = new System.Windows.Forms.Padding(0);
            this.Lst1.Name = "Lst1";
            this.Lst1.Size = new System.Drawing.Size(118, 164);
            this.Lst1.TabIndex = 0;
            this.Lst1.Tag = "";
            this.Lst1.SelectedIndexChanged += new System.EventHandler(this.LstBox_SelectedIndexChanged);
            // 
            // Lst2
            // 
            this.Lst2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Lst2.FormattingEnabled = true;
            this.Lst2.ItemHeight = 16;
            this.Lst2.Location = new System.Drawing.Point(131, 28);
            this.Lst2.Margin = new System.Windows.Forms.Padding(0);
            this.Lst2.Name = "Lst2";
            this.Lst2.Size = new System.Drawing.Size(118, 164);
            this.Lst2.TabIndex = 1;
            this.Lst2.SelectedIndexChanged += new System.EventHandler(this.LstBox_SelectedIndexChanged);
            // 
            // Lst3
            // 
            this.Lst3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Lst3.FormattingEnabled = true;
            this.Lst3.ItemHeight = 16;
            this.Lst3.Location = new System.Drawing.Point(252, 28);
            this.Lst3.Margin = new System.Windows.Forms.Padding(0);
            this.Lst3.Name = "Lst3";
            this.Lst3.Size = new System.Drawing.Size(155, 164);
            this.Lst3.TabIndex = 2;
            this.Lst3.SelectedIndexChanged += new System.EventHandler(this.LstBox_SelectedIndexChanged);
            // 
            // Lst4
            // 
            this.Lst4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Lst4.FormattingEnabled = true;
            this.Lst4.ItemHeight = 16;
            this.Lst4.Location = new System.Drawing.Point(410, 28);
            this.Lst4.Margin = new System.Windows.Forms.Padding(0);
            this.Lst4.Name = "Lst4";
            this.Lst4.Size = new System.Drawing.Size(155, 164);
            this.Lst4.TabIndex = 3;
            this.Lst4.SelectedIndexChanged += new System.EventHandler(this.LstBox_SelectedIndexChanged);
            // 
            // Lst5
            // 
            this.Lst5.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Lst5.FormattingEnabled = true;
            this.Lst5.ItemHeight = 16;
            this.Lst5.Location = new System.Drawing.Point(568, 28);
            this.Lst5.Margin = new System.Windows.Forms.Padding(0);
            this.Lst5.Name = "Lst5";
            this.Lst5.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.Lst5.Size = new System.Drawing.Size(360, 132);
            this.Lst5.TabIndex = 4;
            this.Lst5.SelectedIndexChanged += new System.EventHandler(this.Lst5_SelectedIndexChanged);
            // 
            // category
            // 
            this.category.BackColor = System.Drawing.SystemColors.Control;
            this.category.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.category.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.category.Location = new System.Drawing.Point(11, 4);
            this.category.Margin = new System.Windows.Forms.Padding(4);
            this.category.Multiline = true;
            this.category.Name = "category";
            this.category.ReadOnly = true;
            this.category.Size = new System.Drawing.Size(120, 20);
            this.category.TabIndex = 6;
            this.category.Text = "Category";
            // 
            // subCategory
            // 
            this.subCategory.BackColor = System.Drawing.SystemColors.Control;
            this.subCategory.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.subCategory.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.subCategory.Location = new System.Drawing.Point(134, 4);
            this.subCategory.Margin = new System.Windows.Forms.Padding(4);
            this.subCategory.Multiline = true;
            this.subCategory.Name = "subCategory";
            this.subCategory.ReadOnly = true;
            this.subCategory.Size = new System.Drawing.Size(115, 22);
            this.subCategory.TabIndex = 7;
            this.subCategory.Text = "Sub_Category";
            // 
            // classification
            // 
            this.classification.BackColor = System.Drawing.SystemColors.Control;
            this.classification.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.classification.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.classification.Location = new System.Drawing.Point(252, 4);
            this.classification.Margin = new System.Windows.Forms.Padding(4);
            this.classification.Multiline = true;
            this.classification.Name = "classification";
            this.classification.ReadOnly = true;
            this.classification.Size = new System.Drawing.Size(155, 22);
            this.classification.TabIndex = 8;
            this.classification.Text = "Classification";
            // 
            // style
            // 
            this.style.BackColor = System.Drawing.SystemColors.Control;
            this.style.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.style.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.style.Location = new System.Drawing.Point(410, 4);
            this.style.Margin = new System.Windows.Forms.Padding(4);
            this.style.Multiline = true;
            this.style.Name = "style";
            this.style.ReadOnly = true;
            this.style.Size = new System.Drawing.Size(155, 22);
            this.style.TabIndex = 9;
            this.style.Text = "Style";
            // 
            // cadtoolName
            // 
            this.cadtoolName.BackColor = System.Drawing.SystemColors.Control;
            this.cadtoolName.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.cadtoolName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cadtoolName.Location = new System.Drawing.Point(568, 4);
            this.cadtoolName.Margin = new System.Windows.Forms.Padding(4);
            this.cadtoolName.Multiline = true;
            this.cadtoolName.Name = "cadtoolName";
            this.cadtoolName.ReadOnly = true;
            this.cadtoolName.Size = new System.Drawing.Size(130, 22);
            this.cadtoolName.TabIndex = 10;
            this.cadtoolName.Text = "CADtools Names";
            // 
            // unitBox
            // 
            this.unitBox.Controls.Add(this.Inch);
            this.unitBox.Controls.Add(this.MM);
            this.unitBox.Controls.Add(this.Cm);
            this.unitBox.Controls.Add(this.Meter);
            this.unitBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.unitBox.Location = new System.Drawing.Point(683, 197);
            this.unitBox.Margin = new System.Windows.Forms.Padding(4);
            this.unitBox.Name = "unitBox";
            this.unitBox.Padding = new System.Windows.Forms.Padding(4);
            this.unitBox.Size = new System.Drawing.Size(245, 55);
            this.unitBox.TabIndex = 11;
            this.unitBox.TabStop = false;
            this.unitBox.Text = "Select Unit";
            // 
            // Inch
            // 
            this.Inch.AutoSize = true;
            this.Inch.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Inch.Location = new System.Drawing.Point(186, 24);
            this.Inch.Margin = new System.Windows.Forms.Padding(4);
            this.Inch.Name = "Inch";
            this.Inch.Size = new System.Drawing.Size(55, 21);
            this.Inch.TabIndex = 3;
            this.Inch.Text = "Inch";
            this.Inch.UseVisualStyleBackColor = true;
            this.Inch.CheckedChanged += new System.EventHandler(this.UnitsRadioBtn_CheckedChanged);
            // 
            // MM
            // 
            this.MM.AutoSize = true;
            this.MM.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MM.Location = new System.Drawing.Point(129, 24);
            this.MM.Margin = new System.Windows.Forms.Padding(4);
            this.MM.Name = "MM";
            this.MM.Size = new System.Drawing.Size(51, 21);
            this.MM.TabIndex = 2;
            this.MM.Text = "Mm";
            this.MM.UseVisualStyleBackColor = true;
            this.MM.CheckedChanged += new System.EventHandler(this.UnitsRadioBtn_CheckedChanged);
            // 
            // Cm
            // 
            this.Cm.AutoSize = true;
            this.Cm.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Cm.Location = new System.Drawing.Point(74, 24);
            this.Cm.Margin = new System.Windows.Forms.Padding(4);
            this.Cm.Name = "Cm";
            this.Cm.Size = new System.Drawing.Size(49, 21);
            this.Cm.TabIndex = 1;
            this.Cm.Text = "Cm";
            this.Cm.UseVisualStyleBackColor = true;
            this.Cm.CheckedChanged += new System.EventHandler(this.UnitsRadioBtn_CheckedChanged);
            // 
            // Meter
            // 
            this.Meter.AutoSize = true;
            this.Meter.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Meter.Location = new System.Drawing.Point(5, 24);
            this.Meter.Margin = new System.Windows.Forms.Padding(4);
            this.Meter.Name = "Meter";
            this.Meter.Size = new System.Drawing.Size(65, 21);
            this.Meter.TabIndex = 0;
            this.Meter.Text = "Meter";
            this.Meter.UseVisualStyleBackColor = true;
            this.Meter.CheckedChanged += new System.EventHandler(this.UnitsRadioBtn_CheckedChanged);
            // 
            // Plan
            // 
            this.Plan.AutoSize = true;
            this.Plan.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Plan.Location = new System.Drawing.Point(505, 265);
            this.Plan.Margin = new System.Windows.Forms.Padding(0);
            this.Plan.Name = "Plan";
            this.Plan.Size = new System.Drawing.Size(57, 21);
            this.Plan.TabIndex = 1;
            this.Plan.Text = "Plan";
            this.Plan.UseVisualStyleBackColor = true;
            this.Plan.CheckedChanged += new System.EventHandler(this.ViewsRadioBtn_CheckedChanged);
            // 
            // Elev
            // 
            this.Elev.AutoSize = true;
            this.Elev.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Elev.Location = new System.Drawing.Point(505, 307);
            this.Elev.Margin = new System.Windows.Forms.Padding(0);
            this.Elev.Name = "Elev";
            this.Elev.Size = new System.Drawing.Size(56, 21);
            this.Elev.TabIndex = 2;
            this.Elev.Text = "Elev";
            this.Elev.UseVisualStyleBackColor = true;
            this.Elev.CheckedChanged += new System.EventHandler(this.ViewsRadioBtn_CheckedChanged);
            // 
            // Side
            // 
            this.Side.AutoSize = true;
            this.Side.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Side.Location = new System.Drawing.Point(505, 349);
            this.Side.Margin = new System.Windows.Forms.Padding(0);
            this.Side.Name = "Side";
            this.Side.Size = new System.Drawing.Size(57, 21);
            this.Side.TabIndex = 3;
            this.Side.Text = "Side";
            this.Side.UseVisualStyleBackColor = true;
            this.Side.CheckedChanged += new System.EventHandler(this.ViewsRadioBtn_CheckedChanged);
            // 
            // Back
            // 
            this.Back.AutoSize = true;
            this.Back.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Back.Location = new System.Drawing.Point(505, 391);
            this.Back.Margin = new System.Windows.Forms.Padding(0);
            this.Back.Name = "Back";
            this.Back.Size = new System.Drawing.Size(60, 21);
            this.Back.TabIndex = 4;
            this.Back.Text = "Back";
            this.Back.UseVisualStyleBackColor = true;
            this.Back.CheckedChanged += new System.EventHandler(this.ViewsRadioBtn_CheckedChanged);
            // 
            // Sec
            // 
            this.Sec.AutoSize = true;
            this.Sec.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Sec.Location = new System.Drawing.Point(505, 433);
            this.Sec.Margin = new System.Windows.Forms.Padding(0);
            this.Sec.Name = "Sec";
            this.Sec.Size = new System.Drawing.Size(53, 21);
            this.Sec.TabIndex = 5;
            this.Sec.Text = "Sec";
            this.Sec.UseVisualStyleBackColor = true;
            this.Sec.CheckedChanged += new System.EventHandler(this.ViewsRadioBtn_CheckedChanged);
            // 
            // Td
            // 
            this.Td.AutoSize = true;
            this.Td.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Td.Location = new System.Drawing.Point(505, 475);
            this.Td.Margin = new System.Windows.Forms.Padding(0);
            this.Td.Name = "Td";
            this.Td.Size = new System.Drawing.Size(47, 21);
            this.Td.TabIndex = 6;
            this.Td.Text = "3D";
            this.Td.UseVisualStyleBackColor = true;
            this.Td.CheckedChanged += new System.EventHandler(this.ViewsRadioBtn_CheckedChanged);
            // 
            // Accept
            // 
            this.Accept.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.Accept.FlatAppearance.BorderColor = System.Drawing.Color.White;
            this.Accept.FlatAppearance.BorderSize = 0;
            this.Accept.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Accept.Location = new System.Drawing.Point(568, 197);
            this.Accept.Margin = new System.Windows.Forms.Padding(4);
            this.Accept.Name = "Accept";
            this.Accept.Size = new System.Drawing.Size(112, 55);
            this.Accept.TabIndex = 13;
            this.Accept.Text = "RUN";
            this.Accept.UseVisualStyleBackColor = false;
            this.Accept.Click += new System.EventHandler(this.Accept_Click);
            // 
            // Progressbar
            // 
            this.Progressbar.Location = new System.Drawing.Point(7, 42);
            this.Progressbar.Margin = new System.Windows.Forms.Padding(0);
            this.Progressbar.Name = "Progressbar";
            this.Progressbar.Size = new System.Drawing.Size(296, 10);
            this.Progressbar.TabIndex = 14;
            // 
            // compleGroup
            // 
            this.compleGroup.Controls.Add(this.Percent);
            this.compleGroup.Controls.Add(this.Stat);
            this.compleGroup.Controls.Add(this.Progressbar);
            this.compleGroup.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.compleGroup.Location = new System.Drawing.Point(255, 196);
            this.compleGroup.Margin = new System.Windows.Forms.Padding(4);
            this.compleGroup.Name = "compleGroup";
            this.compleGroup.Padding = new System.Windows.Forms.Padding(4);
            this.compleGroup.Size = new System.Drawing.Size(310, 60);
            this.compleGroup.TabIndex = 15;
            this.compleGroup.TabStop = false;
            this.compleGroup.Text = "%Complete";
            // 
            // Percent
            // 
            this.Percent.BackColor = System.Drawing.SystemColors.Control;
            this.Percent.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.Percent.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Percent.Location = new System.Drawing.Point(251, 21);
            this.Percent.Name = "Percent";
            this.Percent.Size = new System.Drawing.Size(49, 15);
            this.Percent.TabIndex = 16;
            // 
            // Stat
            // 
            this.Stat.BackColor = System.Drawing.SystemColors.Control;
            this.Stat.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.Stat.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Stat.Location = new System.Drawing.Point(12, 22);
            this.Stat.Name = "Stat";
            this.Stat.Size = new System.Drawing.Size(220, 15);
            this.Stat.TabIndex = 15;
            // 
            // Syncweb
            // 
            this.Syncweb.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.Syncweb.FlatAppearance.BorderColor = System.Drawing.Color.White;
            this.Syncweb.FlatAppearance.BorderSize = 0;
            this.Syncweb.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Syncweb.Location = new System.Drawing.Point(375, 301);
            this.Syncweb.Margin = new System.Windows.Forms.Padding(4);
            this.Syncweb.Name = "Syncweb";
            this.Syncweb.Size = new System.Drawing.Size(118, 41);
            this.Syncweb.TabIndex = 16;
            this.Syncweb.Text = "Sync Web";
            this.Syncweb.UseVisualStyleBackColor = false;
            this.Syncweb.Click += new System.EventHandler(this.Syncweb_Click);
            // 
            // Login
            // 
            this.Login.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.Login.FlatAppearance.BorderColor = System.Drawing.Color.White;
            this.Login.FlatAppearance.BorderSize = 0;
            this.Login.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Login.Location = new System.Drawing.Point(375, 256);
            this.Login.Margin = new System.Windows.Forms.Padding(4);
            this.Login.Name = "Login";
            this.Login.Size = new System.Drawing.Size(118, 41);
            this.Login.TabIndex = 17;
            this.Login.Text = "Login";
            this.Login.UseVisualStyleBackColor = false;
            this.Login.Click += new System.EventHandler(this.Login_Click);
            // 
            // Syncdwg
            // 
            this.Syncdwg.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.Syncdwg.FlatAppearance.BorderColor = System.Drawing.Color.White;
            this.Syncdwg.FlatAppearance.BorderSize = 0;
            this.Syncdwg.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Syncdwg.Location = new System.Drawing.Point(252, 301);
            this.Syncdwg.Margin = new System.Windows.Forms.Padding(4);
            this.Syncdwg.Name = "Syncdwg";
            this.Syncdwg.Size = new System.Drawing.Size(118, 41);
            this.Syncdwg.TabIndex = 18;
            this.Syncdwg.Text = "Sync Dwg";
            this.Syncdwg.UseVisualStyleBackColor = false;
            this.Syncdwg.Click += new System.EventHandler(this.Syncdwg_Click);
            // 
            // Cancel
            // 
            this.Cancel.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Cancel.FlatAppearance.BorderColor = System.Drawing.Color.White;
            this.Cancel.FlatAppearance.BorderSize = 0;
            this.Cancel.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Cancel.Location = new System.Drawing.Point(375, 513);
            this.Cancel.Margin = new System.Windows.Forms.Padding(4);
            this.Cancel.Name = "Cancel";
            this.Cancel.Size = new System.Drawing.Size(118, 41);
            this.Cancel.TabIndex = 19;
            this.Cancel.Text = "Cancel";
            this.Cancel.UseVisualStyleBackColor = false;
            this.Cancel.Click += new System.EventHandler(this.Cancel_Click);
            // 
            // Add
            // 
            this.Add.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.Add.FlatAppearance.BorderColor = System.Drawing.Color.White;
            this.Add.FlatAppearance.BorderSize = 0;
            this.Add.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Add.Location = new System.Drawing.Point(252, 347);
            this.Add.Margin = new System.Windows.Forms.Padding(4);
            this.Add.Name = "Add";
            this.Add.Size = new System.Drawing.Size(118, 41);
            this.Add.TabIndex = 20;
            this.Add.Text = "Add Tools";
            this.Add.UseVisualStyleBackColor = false;
            this.Add.Click += new System.EventHandler(this.Add_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.Act);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.Lk);
            this.groupBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupBox1.Location = new System.Drawing.Point(10, 395);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(483, 98);
            this.groupBox1.TabIndex = 21;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Are you a Subscriber?  Enter your License Key then Press Activate";
            // 
            // Act
            // 
            this.Act.BackColor = System.Drawing.SystemColors.Control;
            this.Act.FlatAppearance.BorderColor = System.Drawing.Color.White;
            this.Act.FlatAppearance.BorderSize = 0;
            this.Act.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Act.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.Act.Location = new System.Drawing.Point(153, 55);
            this.Act.Margin = new System.Windows.Forms.Padding(4);
            this.Act.Name = "Act";
            this.Act.Size = new System.Drawing.Size(147, 35);
            this.Act.TabIndex = 23;
            this.Act.Text = "Activate";
            this.Act.UseVisualStyleBackColor = false;
            this.Act.Click += new System.EventHandler(this.Act_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.label1.Location = new System.Drawing.Point(64, 29);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(29, 17);
            this.label1.TabIndex = 1;
            this.label1.Text = "LK:";
            // 
            // Lk
            // 
            this.Lk.BackColor = System.Drawing.SystemColors.Control;
            this.Lk.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Lk.ForeColor = System.Drawing.SystemColors.WindowText;
            this.Lk.Location = new System.Drawing.Point(100, 26);
            this.Lk.MaxLength = 20;
            this.Lk.Name = "Lk";
            this.Lk.ReadOnly = true;
            this.Lk.Size = new System.Drawing.Size(250, 23);
            this.Lk.TabIndex = 0;
            this.Lk.WordWrap = false;
            // 
            // Remove
            // 
            this.Remove.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.Remove.FlatAppearance.BorderColor = System.Drawing.Color.White;
            this.Remove.FlatAppearance.BorderSize = 0;
            this.Remove.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Remove.Location = new System.Drawing.Point(375, 347);
            this.Remove.Margin = new System.Windows.Forms.Padding(4);
            this.Remove.Name = "Remove";
            this.Remove.Size = new System.Drawing.Size(118, 41);
            this.Remove.TabIndex = 22;
            this.Remove.Text = "Remove Tools";
            this.Remove.UseVisualStyleBackColor = false;
            this.Remove.Click += new System.EventHandler(this.Remove_Click);
            // 
            // MainImage
            // 
            this.MainImage.Location = new System.Drawing.Point(568, 259);
            this.MainImage.Name = "MainImage";
            this.MainImage.Size = new System.Drawing.Size(360, 234);
            this.MainImage.TabIndex = 23;
            this.MainImage.TabStop = false;
            // 
            // Qtf
            // 
            this.Qtf.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.Qtf.FlatAppearance.BorderColor = System.Drawing.Color.White;
            this.Qtf.FlatAppearance.BorderSize = 0;
            this.Qtf.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Qtf.Location = new System.Drawing.Point(8, 255);
            this.Qtf.Margin = new System.Windows.Forms.Padding(4);
            this.Qtf.Name = "Qtf";
            this.Qtf.Size = new System.Drawing.Size(239, 41);
            this.Qtf.TabIndex = 24;
            this.Qtf.Text = "Quantity Takeoff";
            this.Qtf.UseVisualStyleBackColor = false;
            this.Qtf.Click += new System.EventHandler(this.Qtf_Click);
            // 
            // Boq
            // 
            this.Boq.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.Boq.FlatAppearance.BorderColor = System.Drawing.Color.White;
            this.Boq.FlatAppearance.BorderSize = 0;
            this.Boq.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Boq.Location = new System.Drawing.Point(8, 197);
            this.Boq.Margin = new System.Windows.Forms.Padding(4);
            this.Boq.Name = "Boq";
            this.Boq.Size = new System.Drawing.Size(239, 55);
            this.Boq.TabIndex = 25;
            this.Boq.Text = "Bill Of Quantities";
            this.Boq.UseVisualStyleBackColor = false;
            this.Boq.Click += new System.EventHandler(this.Boq_Click);
            // 
            // Sa
            // 
            this.Sa.AutoSize = true;
            this.Sa.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Sa.Location = new System.Drawing.Point(776, 3);
            this.Sa.Name = "Sa";
            this.Sa.Size = new System.Drawing.Size(150, 21);
            this.Sa.TabIndex = 26;
            this.Sa.Text = "Select All CADtools";
            this.Sa.UseVisualStyleBackColor = true;
            this.Sa.CheckedChanged += new System.EventHandler(this.Sa_CheckedChanged);
            // 
            // Drawtag
            // 
            this.Drawtag.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.Drawtag.FlatAppearance.BorderColor = System.Drawing.Color.White;
            this.Drawtag.FlatAppearance.BorderSize = 0;
            this.Drawtag.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Drawtag.Location = new System.Drawing.Point(10, 301);
            this.Drawtag.Margin = new System.Windows.Forms.Padding(4);
            this.Drawtag.Name = "Drawtag";
            this.Drawtag.Size = new System.Drawing.Size(239, 41);
            this.Drawtag.TabIndex = 27;
            this.Drawtag.Text = "Draw Tags";
            this.Drawtag.UseVisualStyleBackColor = false;
            this.Drawtag.Click += new System.EventHandler(this.Drawtag_Click);
            // 
            // Drawtable
            // 
            this.Drawtable.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.Drawtable.FlatAppearance.BorderColor = System.Drawing.Color.White;
            this.Drawtable.FlatAppearance.BorderSize = 0;
            this.Drawtable.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Drawtable.Location = new System.Drawing.Point(10, 347);
            this.Drawtable.Margin = new System.Windows.Forms.Padding(4);
            this.Drawtable.Name = "Drawtable";
            this.Drawtable.Size = new System.Drawing.Size(239, 41);
            this.Drawtable.TabIndex = 28;
            this.Drawtable.Text = "Draw Tables";
            this.Drawtable.UseVisualStyleBackColor = false;
            this.Drawtable.Click += new System.EventHandler(this.Drawtable_Click);
            // 
            // Help
            // 
            this.Help.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.Help.FlatAppearance.BorderColor = System.Drawing.Color.White;
            this.Help.FlatAppearance.BorderSize = 0;
            this.Help.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Help.Location = new System.Drawing.Point(688, 513);
            this.Help.Margin = new System.Windows.Forms.Padding(4);
            this.Help.Name = "Help";
            this.Help.Size = new System.Drawing.Size(118, 41);
            this.Help.TabIndex = 29;
            this.Help.Text = "Help";
            this.Help.UseVisualStyleBackColor = false;
            this.Help.Click += new System.EventHandler(this.Help_Click);
            // 
            // Logout
            // 
            this.Logout.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.Logout.FlatAppearance.BorderColor = System.Drawing.Color.White;
            this.Logout.FlatAppearance.BorderSize = 0;
            this.Logout.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Logout.Location = new System.Drawing.Point(252, 256);
            this.Logout.Margin = new System.Windows.Forms.Padding(4);
            this.Logout.Name = "Logout";
            this.Logout.Size = new System.Drawing.Size(118, 41);
            this.Logout.TabIndex = 30;
            this.Logout.Text = "Logout";
            this.Logout.UseVisualStyleBackColor = false;
            this.Logout.Click += new System.EventHandler(this.Logout_Click);
            // 
            // TxtSearchBox
            // 
            this.TxtSearchBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.TxtSearchBox.Cursor = System.Windows.Forms.Cursors.IBeam;
            this.TxtSearchBox.Location = new System.Drawing.Point(635, 168);
            this.TxtSearchBox.Name = "TxtSearchBox";
            this.TxtSearchBox.Size = new System.Drawing.Size(292, 24);
            this.TxtSearchBox.TabIndex = 31;
            this.TxtSearchBox.Enter += new System.EventHandler(this.TxtSearchBox_Enter);
            this.TxtSearchBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TxtSearchBox_KeyDown);
            this.TxtSearchBox.Leave += new System.EventHandler(this.TxtSearchBox_Leave);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(569, 168);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(61, 18);
            this.label2.TabIndex = 32;
            this.label2.Text = "Search";
            // 
            // LibraryForm
            // 
            this.AcceptButton = this.Accept;
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 18F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.Cancel;
            this.ClientSize = new System.Drawing.Size(937, 561);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.TxtSearchBox);
            this.Controls.Add(this.Logout);
            this.Controls.Add(this.Help);
            this.Controls.Add(this.Drawtable);
            this.Controls.Add(this.Drawtag);
            this.Controls.Add(this.Sa);
            this.Controls.Add(this.Boq);
            this.Controls.Add(this.Qtf);
            this.Controls.Add(this.MainImage);
            this.Controls.Add(this.Remove);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.Add);
            this.Controls.Add(this.Cancel);
            this.Controls.Add(this.Syncdwg);
            this.Controls.Add(this.Login);
            this.Controls.Add(this.Syncweb);
            this.Controls.Add(this.compleGroup);
            this.Controls.Add(this.Accept);
            this.Controls.Add(this.Td);
            this.Controls.Add(this.Sec);
            this.Controls.Add(this.Back);
            this.Controls.Add(this.unitBox);
            this.Controls.Add(this.Side);
            this.Controls.Add(this.cadtoolName);
            this.Controls.Add(this.Elev);
            this.Controls.Add(this.style);
            this.Controls.Add(this.Plan);
            this.Controls.Add(this.classification);
            this.Controls.Add(this.subCategory);
            this.Controls.Add(this.category);
            this.Controls.Add(this.Lst5);
            this.Controls.Add(this.Lst4);
            this.Controls.Add(this.Lst3);
            this.Controls.Add(this.Lst2);
            this.Controls.Add(this.Lst1);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LibraryForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "CADtools Categories";
            this.unitBox.ResumeLayout(false);
            this.unitBox.PerformLayout();
            this.compleGroup.ResumeLayout(false);
            this.compleGroup.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.MainImage)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		#endregion
	}
}
