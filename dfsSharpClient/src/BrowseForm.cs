/*
 * Implements a modal dialog for browsing a tree of server objects reached through a remoting
 * client and picking one or more objects that match the filter chosen in the type box. Each level
 * the user enters is pushed on a navigation stack and mirrored as an entry in the "Look In" box,
 * and going back pops both together. A listing is loaded off the UI thread: RefreshTagItem starts
 * GetChildrenOf asynchronously, GetChildrenCallback marshals the result back with Invoke, and
 * PopulateListView fills the list and clears the busy flag that makes the input handlers ignore
 * clicks and keys. On OK or Cancel the stack is flattened into a root-first list of URIs that a
 * later dialog can replay in its Load handler.
 */
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Reflection;
using System;
using System.Collections;
using System.ComponentModel;
using System.Collections.Specialized;
using System.IO;
using System.Resources;

using renvaTix.Server.DataCollector;
using renvaTix.Server.DataCollector.Filters;
using renvaTix.Server.RemotingServices;

using talsaTro;

namespace dfsSharpClient
{
	/// <summary>
	/// Callers add filter definitions and may set ServerName, MultiSelect and SelectionContext
	/// before showing the form, then read SelectedItems and SelectionContext after it closes.
	/// </summary>
	public class BrowseForm : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label label1;
		private renvaTix.Server.RemotingServices.ObjectFactoryClient remotingClient;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private NListView listView1;
		private System.Windows.Forms.ImageList imageListObjectSmall;
		private System.Windows.Forms.Button buttonOpen;
		private System.Windows.Forms.Button buttonCancel;
		/// <summary>
		/// Holds TagItem objects from the root upward; the entries of comboBoxLookIn are kept in
		/// the same order, so entry i names the i-th pushed item.
		/// </summary>
		private System.Collections.Stack navigationStack;

		//
		// Member Variables
		//

		private System.Windows.Forms.ComboBox comboboxType;
		private System.Windows.Forms.ToolBar toolBarNav;
		private System.Windows.Forms.ComboBox comboBoxLookIn;
		private System.Windows.Forms.TextBox textBoxName;
		private System.Windows.Forms.ToolBarButton buttonBack;
		private System.Windows.Forms.ToolBarButton buttonRefresh;
		/// <summary>
		/// Maps each description shown in comboboxType to its BaseObjectFilter; Hashtable.Add
		/// throws ArgumentException on a duplicate description.
		/// </summary>
		private Hashtable filterDefinitions;
		/// <summary>
		/// Caches the image list index for each file extension, so the shell icon for an extension
		/// is fetched and added only once.
		/// </summary>
		private Hashtable fileTypesIconIndexes;
		/// <summary>
		/// URIs of the picked objects, filled by the Open button or a double-click just before the
		/// dialog finishes.
		/// </summary>
		private System.Collections.Specialized.StringCollection selectedItems;
		/// <summary>
		/// Root-first URIs of the navigation path; read in Load to reopen at that path and
		/// rewritten by FinishDialog.
		/// </summary>
		private System.Collections.Specialized.StringCollection selectionContext;
		private System.Windows.Forms.ToolBarButton buttonViewMenu;
		private System.Windows.Forms.ContextMenu contextMenuViewOptions;
		private System.Windows.Forms.MenuItem menuItemShowHiddenShares;
		private System.Windows.Forms.MenuItem menuItemShowWorkstations;
		private System.Windows.Forms.ImageList imageListToolBar;
		/// <summary>
		/// True from the start of an asynchronous listing until PopulateListView finishes; accessed
		/// under lock(this) by the refresh, populate and mouse handlers.
		/// </summary>
		private bool m_bInAsyncOperation = false;

		//
		// Constructor
		//

		public BrowseForm()
		{
			InitializeComponent();

			// An exception here stops the remaining assignments and is swallowed, so the form is
			// still created.
			try
			{
				navigationStack = new System.Collections.Stack();
				filterDefinitions = new Hashtable();
				fileTypesIconIndexes = new Hashtable();

				// create instance of remoting client
				remotingClient = new ObjectFactoryClient();
				selectedItems = new System.Collections.Specialized.StringCollection();
				selectionContext = new System.Collections.Specialized.StringCollection();

				// set extended list view styles
                listView1.SetExStyles();
			}
			catch (Exception)
			{
				// remoting client instantiation could fail
			}
		}

		//
		// Required methods
		//

		protected override void Dispose(bool disposing)
		{
			// The container owns the two image lists created in InitializeComponent, so disposing
			// it releases them.
			if (disposing && components != null)
				components.Dispose();

			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(BrowseForm));
			this.comboBoxLookIn = new System.Windows.Forms.ComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.listView1 = new dfsSharpClient.NListView();
			this.imageListObjectSmall = new System.Windows.Forms.ImageList(this.components);
			this.contextMenuViewOptions = new System.Windows.Forms.ContextMenu();
			this.menuItemShowHiddenShares = new System.Windows.Forms.MenuItem();
			this.menuItemShowWorkstations = new System.Windows.Forms.MenuItem();
			this.buttonOpen = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.comboboxType = new System.Windows.Forms.ComboBox();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.toolBarNav = new System.Windows.Forms.ToolBar();
			this.buttonBack = new System.Windows.Forms.ToolBarButton();
			this.buttonRefresh = new System.Windows.Forms.ToolBarButton();
			this.buttonViewMenu = new System.Windows.Forms.ToolBarButton();
			this.imageListToolBar = new System.Windows.Forms.ImageList(this.components);
			this.textBoxName = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// comboBoxLookIn
			// 
			this.comboBoxLookIn.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.comboBoxLookIn.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxLookIn.ImeMode = System.Windows.Forms.ImeMode.Off;
			this.comboBoxLookIn.Location = new System.Drawing.Point(64, 8);
			this.comboBoxLookIn.Name = "comboBoxLookIn";
			this.comboBoxLookIn.Size = new System.Drawing.Size(312, 21);
			this.comboBoxLookIn.TabIndex = 1;
			this.comboBoxLookIn.SelectedIndexChanged += new System.EventHandler(this.comboBoxLookIn_SelectedIndexChanged);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 16);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(48, 13);
			this.label1.TabIndex = 0;
			this.label1.Text = "Look In:";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// listView1
			// 
			this.listView1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.listView1.HideSelection = false;
			this.listView1.Location = new System.Drawing.Point(8, 40);
			this.listView1.MultiSelect = false;
			this.listView1.Name = "listView1";
			this.listView1.Size = new System.Drawing.Size(472, 232);
			this.listView1.SmallImageList = this.imageListObjectSmall;
			this.listView1.TabIndex = 3;
			this.listView1.View = System.Windows.Forms.View.List;
			this.listView1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.BrowseForm_KeyPress);
			this.listView1.DoubleClick += new System.EventHandler(this.listView1_DoubleClick);
			// 
			// imageListObjectSmall
			// 
			this.imageListObjectSmall.ImageSize = new System.Drawing.Size(16, 16);
			this.imageListObjectSmall.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// contextMenuViewOptions
			// 
			this.contextMenuViewOptions.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																									this.menuItemShowHiddenShares,
																									this.menuItemShowWorkstations});
			// 
			// menuItemShowHiddenShares
			// 
			this.menuItemShowHiddenShares.Checked = true;
			this.menuItemShowHiddenShares.Index = 0;
			this.menuItemShowHiddenShares.RadioCheck = true;
			this.menuItemShowHiddenShares.Text = "Show Hidden Shares";
			this.menuItemShowHiddenShares.Click += new System.EventHandler(this.menuItemShowHiddenShares_Click);
			// 
			// menuItemShowWorkstations
			// 
			this.menuItemShowWorkstations.Checked = true;
			this.menuItemShowWorkstations.Index = 1;
			this.menuItemShowWorkstations.RadioCheck = true;
			this.menuItemShowWorkstations.Text = "Show Workstations";
			this.menuItemShowWorkstations.Click += new System.EventHandler(this.menuItemShowWorkstations_Click);
			// 
			// buttonOpen
			// 
			this.buttonOpen.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonOpen.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonOpen.Location = new System.Drawing.Point(405, 280);
			this.buttonOpen.Name = "buttonOpen";
			this.buttonOpen.TabIndex = 8;
			this.buttonOpen.Text = "&Open";
			this.buttonOpen.Click += new System.EventHandler(this.buttonOpen_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonCancel.Location = new System.Drawing.Point(405, 312);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.TabIndex = 9;
			this.buttonCancel.Text = "&Cancel";
			// 
			// comboboxType
			// 
			this.comboboxType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.comboboxType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboboxType.Location = new System.Drawing.Point(104, 312);
			this.comboboxType.Name = "comboboxType";
			this.comboboxType.Size = new System.Drawing.Size(280, 21);
			this.comboboxType.TabIndex = 7;
			// 
			// label2
			// 
			this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.label2.Location = new System.Drawing.Point(8, 288);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(87, 13);
			this.label2.TabIndex = 4;
			this.label2.Text = "Name:";
			// 
			// label3
			// 
			this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.label3.Location = new System.Drawing.Point(8, 320);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(87, 13);
			this.label3.TabIndex = 6;
			this.label3.Text = "Type:";
			// 
			// toolBarNav
			// 
			this.toolBarNav.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.toolBarNav.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
			this.toolBarNav.AutoSize = false;
			this.toolBarNav.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																						  this.buttonBack,
																						  this.buttonRefresh,
																						  this.buttonViewMenu});
			this.toolBarNav.ButtonSize = new System.Drawing.Size(23, 18);
			this.toolBarNav.Divider = false;
			this.toolBarNav.Dock = System.Windows.Forms.DockStyle.None;
			this.toolBarNav.DropDownArrows = true;
			this.toolBarNav.ImageList = this.imageListToolBar;
			this.toolBarNav.Location = new System.Drawing.Point(384, 8);
			this.toolBarNav.Name = "toolBarNav";
			this.toolBarNav.ShowToolTips = true;
			this.toolBarNav.Size = new System.Drawing.Size(96, 24);
			this.toolBarNav.TabIndex = 2;
			this.toolBarNav.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBarNav_ButtonClick);
			// 
			// buttonBack
			// 
			this.buttonBack.ImageIndex = 2;
			this.buttonBack.ToolTipText = "Go To Last Object Visited";
			// 
			// buttonRefresh
			// 
			this.buttonRefresh.ImageIndex = 1;
			// 
			// buttonViewMenu
			// 
			this.buttonViewMenu.DropDownMenu = this.contextMenuViewOptions;
			this.buttonViewMenu.ImageIndex = 0;
			this.buttonViewMenu.Style = System.Windows.Forms.ToolBarButtonStyle.ToggleButton;
			// 
			// imageListToolBar
			// 
			this.imageListToolBar.ImageSize = new System.Drawing.Size(23, 16);
			this.imageListToolBar.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListToolBar.ImageStream")));
			this.imageListToolBar.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// textBoxName
			// 
			this.textBoxName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.textBoxName.Location = new System.Drawing.Point(104, 280);
			this.textBoxName.Name = "textBoxName";
			this.textBoxName.Size = new System.Drawing.Size(280, 20);
			this.textBoxName.TabIndex = 5;
			this.textBoxName.Text = "";
			// 
			// BrowseForm
			// 
			this.AcceptButton = this.buttonOpen;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(492, 350);
			this.Controls.Add(this.textBoxName);
			this.Controls.Add(this.toolBarNav);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.buttonOpen);
			this.Controls.Add(this.listView1);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.comboBoxLookIn);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.comboboxType);
			this.Controls.Add(this.label3);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(400, 250);
			this.Name = "BrowseForm";
			this.ShowInTaskbar = false;
			this.Text = "Browse";
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.BrowseForm_MouseEvent);
			this.Load += new System.EventHandler(this.BrowseForm_Load);
			this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.BrowseForm_MouseEvent);
			this.MouseHover += new System.EventHandler(this.BrowseForm_MouseEnterExitHover);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.BrowseForm_MouseEvent);
			this.MouseEnter += new System.EventHandler(this.BrowseForm_MouseEnterExitHover);
			this.MouseLeave += new System.EventHandler(this.BrowseForm_MouseEnterExitHover);
			this.ResumeLayout(false);

		}
		#endregion

		//
		// Public Methods
		//

		public void AddFilterDefinition(string sDescription, BaseObjectFilter filter)
		{
			// The description becomes the type box entry, so the lookup by the box's selected
			// string only works because the keys are strings.
			filterDefinitions.Add(sDescription, filter);
		}

		//
		// Properties
		//

		public bool MultiSelect
		{
			get
			{
				return listView1.MultiSelect;
			}

			set
			{
				listView1.MultiSelect = value;
			}
		}

		/// <summary>
		/// The same collection instance is returned each time, so callers see entries added while
		/// the dialog runs.
		/// </summary>
		public System.Collections.Specialized.StringCollection SelectedItems
		{
			get
			{
				return selectedItems;
			}
		}

		public System.Collections.Specialized.StringCollection SelectionContext
		{
			get
			{
				return selectionContext;
			}
			set
			{
				selectionContext = value;
			}
		}

		/// <summary>
		/// Stored on the remoting client, which every later object lookup in this form goes
		/// through.
		/// </summary>
		public string ServerName
		{
			get
			{
				return this.remotingClient.ServerName;
			}
			set
			{
				this.remotingClient.ServerName = value;
			}
		}

		//
		// Protected Methods
		//

		protected void AdjustFilters()
		{
			// Rebuilds every filter's constraints from scratch from the two menu check states, so
			// toggling an item twice leaves no stale exclusion.
			foreach (DictionaryEntry de in filterDefinitions)
			{
				BaseObjectFilter filter = (BaseObjectFilter)de.Value;
				filter.ClearPropertyContraints();
				if (!menuItemShowHiddenShares.Checked)
				{
					BasePropertyFilter bpf = new BasePropertyFilter();
					bpf.PropertyName = "Hidden";
					bpf.PropertyValue = true;
					bpf.ConstraintType = ConstraintTypes.Exclude;
					filter.AddPropertyConstraint(typeof(IWindowsShareObject), bpf);
				}
				if (!menuItemShowWorkstations.Checked)
				{
					BasePropertyFilter bpf = new BasePropertyFilter();
					bpf.PropertyName = "IsWorkstation";
					bpf.PropertyValue = true;
					bpf.ConstraintType = ConstraintTypes.Exclude;
					filter.AddPropertyConstraint(typeof(IMachineObject), bpf);
				}
			}

			// During Load the stack is still empty, so only the constraints are set and no listing
			// is started.
			if (navigationStack.Count > 0)
			{
				TagItem ti = (TagItem)navigationStack.Peek();
				RefreshTagItem(ti, false);
			}
		}

		/// <summary>
		/// Returns true when some type the tag can contain is the same as, or a base of, some type
		/// the current filter includes; an empty IncludeTypes list gives false.
		/// </summary>
		protected bool CanContainTargetedTypes(TagItem tag)
		{
			bool bRetVal = false;
			BaseObjectFilter filter = (BaseObjectFilter)filterDefinitions[comboboxType.SelectedItem];
			System.Collections.ArrayList alContainedTypes = tag.ContainedTypes;
			// The break below leaves the inner loop only, so the flag is tested again to leave the
			// outer one.
			foreach (Type targetedType in filter.IncludeTypes)
			{
				foreach (Type containedType in alContainedTypes)
				{
					if (containedType.IsAssignableFrom(targetedType))
					{
						bRetVal = true;
						break;
					}
				}
				if (bRetVal)
					break;
			}
			return bRetVal;
		}

		/// <summary>
		/// Picks the image by substring match on the type name, and the first matching branch wins,
		/// so the order of the checks matters. The indices follow the order of the images added in
		/// BrowseForm_Load (1 EntireNetwork, 4 Machine, 7 Directory, 12 OrganizationalUnit and so
		/// on); an unmatched type gets 0, the application icon.
		/// </summary>
		protected int GetImageIndex(renvaTix.Server.DataCollector.Uri uri)
		{
			int iRetVal = 0;

			// check containers first

			if (uri.TypeName.IndexOf("EntireNetworkObject") >= 0)
			{
				iRetVal = 1;
			}
			else if (uri.TypeName.IndexOf("MicrosoftWindowsNetworkObject") >= 0)
			{
				iRetVal = 2;
			}
			else if (uri.TypeName.IndexOf("WindowsDomainObject") >= 0)
			{
				iRetVal = 3;
			}
			else if (uri.TypeName.IndexOf("MachineObject") >= 0)
			{
				iRetVal = 4;
			}
			else if (uri.TypeName.IndexOf("WindowsShareObject") >= 0)
			{
				iRetVal = 5;
			}
			else if (uri.TypeName.IndexOf("NFSExportObject") >= 0)
			{
				iRetVal = 6;
			}
			else if (uri.TypeName.IndexOf("DirectoryObject") >= 0)
			{
				iRetVal = 7;
			}
			else if (uri.TypeName.IndexOf("FileObject") >= 0)
			{
				String sExtension = System.IO.Path.GetExtension(uri.InstanceData);
				// File icons are appended after the sixteen fixed images, so the first new
				// extension, say ".txt", is stored at index 16 (Count 17 minus 1) and later ".txt"
				// files reuse 16.
				if (!fileTypesIconIndexes.ContainsKey(sExtension))
				{
					Win32Api.SHFILEINFO fileInfo = new Win32Api.SHFILEINFO();
					Win32Api.SHGetFileInfo(uri.InstanceData, 0, ref fileInfo, (uint)Marshal.SizeOf(fileInfo), Win32Api.SHGFI_ICON | Win32Api.SHGFI_SMALLICON);
					try
					{
						Icon ic = Icon.FromHandle(fileInfo.hIcon);
						imageListObjectSmall.Images.Add(ic);
						iRetVal = imageListObjectSmall.Images.Count - 1;
						fileTypesIconIndexes.Add(sExtension, iRetVal);
					}
					catch (Exception e)
					{
						// On failure the extension is not cached, so iRetVal stays 0 and the icon
						// is tried again for the next file with that extension.
						MessageBox.Show(String.Format("Error loading icon for {0}: {1}", sExtension, e.Message), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
				}
				else
				{
					iRetVal = (int)fileTypesIconIndexes[sExtension];
				}
			}
			else if (uri.TypeName.IndexOf("WindowsDomainGroupObject") >= 0)
			{
				iRetVal = 8;
			}
			else if (uri.TypeName.IndexOf("WindowsDomainUserObject") >= 0)
			{
				iRetVal = 9;
			}
			else if (uri.TypeName.IndexOf("WindowsLocalGroupObject") >= 0)
			{
				iRetVal = 8;
			}
			else if (uri.TypeName.IndexOf("WindowsLocalUserObject") >= 0)
			{
				iRetVal = 9;
			}
			else if (uri.TypeName.IndexOf("DFSRootObject") >= 0)
			{
				iRetVal = 10;
			}
			else if (uri.TypeName.IndexOf("DFSLinkObject") >= 0)
			{
				iRetVal = 11;
			}
			else if (uri.TypeName.IndexOf("DFSFolderObject") >= 0)
			{
				iRetVal = 7;
			}
			else if (uri.TypeName.IndexOf("UserDefinedFolderObject") >= 0)
			{
				iRetVal = 7;
			}
			else if (uri.TypeName.IndexOf("LogicalNamespaceObject") >= 0)
			{
				iRetVal = 0;
			}
			else if (uri.TypeName.IndexOf("ReferencedResourcesObject") >= 0)
			{
				iRetVal = 0;
			}
			else if (uri.TypeName.IndexOf("ActiveDirectoryGroupObject") >= 0)
			{
				iRetVal = 12;
			}

			return iRetVal;
		} // GetImageIndex 

		/// <summary>
		/// The stack enumerates from the top down, and inserting each URI at position 0 reverses
		/// that: a stack pushed Root, Domain, Machine yields Machine, Domain, Root, and
		/// selectionContext becomes Root, Domain, Machine.
		/// </summary>
		protected void FinishDialog(DialogResult result)
		{
			// populate selectionContext member with currently selected item and it's parents

			selectionContext.Clear();

			foreach (TagItem ti in navigationStack)
			{
				selectionContext.Insert(0, ti.Uri.ToString());
			}

			// Setting DialogResult closes a form shown with ShowDialog.
			DialogResult = result;
		}

		/// <summary>
		/// Runs on a thread-pool thread; the listing must be handed to the UI thread through Invoke
		/// because controls may only be changed on the thread that created them.
		/// </summary>
		protected void GetChildrenCallback(IAsyncResult ar)
		{
			try
			{
				GetChildrenDelegate del = (GetChildrenDelegate)((System.Runtime.Remoting.Messaging.AsyncResult)ar).AsyncDelegate;

				TagItem tag = del.EndInvoke(ar);

				Invoke(new PopulateListViewDelegate(PopulateListView), new Object[1] {tag});
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Runs off the UI thread. Children already loaded are returned without a server call;
		/// RefreshTagItem and the menu handlers set Children to null to force a reload.
		/// </summary>
		protected TagItem GetChildrenOf(TagItem tag, BaseObjectFilter filter)
		{
			try
			{
				if (tag.Children == null)
				{
					BaseObjectBasicProperties[] children = tag.BaseObject.GetBasicPropertiesOfChildren(filter);
					System.Collections.ArrayList tagChildren = new System.Collections.ArrayList(children.Length);

					foreach (BaseObjectBasicProperties child in children)
					{
						tagChildren.Add(new TagItem(child, remotingClient));
					}

					tag.Children = tagChildren;
				}
			}
			catch (Exception)
			{
			}
			// Any failure is swallowed and the tag is returned with Children still null, which
			// PopulateListView shows as an empty list.
			return tag;
		}

		protected bool IsTargetedType(TagItem tag)
		{
			bool bRetVal = false;
			BaseObjectFilter filter = (BaseObjectFilter)filterDefinitions[comboboxType.SelectedItem];
			// An empty IncludeTypes list accepts every object; otherwise the object must be an
			// instance of at least one included type.
			if (filter.IncludeTypes.Count == 0)
				bRetVal = true;
			else
			{
				foreach (Type targetedType in filter.IncludeTypes)
				{
					if (targetedType.IsInstanceOfType(tag.BaseObject))
					{
						bRetVal = true;
					}
				}
			}
			return bRetVal;
		}

		/// <summary>
		/// Returns the removed item, or null when the stack was empty. With bPopulateListView false
		/// the list is left as it is, so the caller can pop several levels and refresh once.
		/// </summary>
		protected TagItem PopTagItem(bool bPopulateListView)
		{
			TagItem tag = null;
			try
			{
				if (navigationStack.Count != 0)
				{
					// The last combo entry is removed before the stack is popped so both keep the
					// same length.
					comboBoxLookIn.Items.RemoveAt(comboBoxLookIn.Items.Count - 1);
					tag = (TagItem)navigationStack.Pop();
					TagItem newTop = (TagItem)navigationStack.Peek();
					if (bPopulateListView)
					{
						comboBoxLookIn.SelectedIndex = comboBoxLookIn.Items.Count - 1;
						RefreshTagItem(newTop, false);
					}
				}

				SetNavigationBarState();
			}
			catch (Exception e)
			{
				MessageBox.Show(String.Format("Error navigating back: {0}", e.Message), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			return tag;
		}

		/// <summary>
		/// Pushes the tag, appends its name to the Look In box and selects it. Selecting the last
		/// entry raises comboBoxLookIn_SelectedIndexChanged, which only acts for entries above the
		/// last one.
		/// </summary>
		protected void PushTagItem(TagItem tag, bool bPopulateListView)
		{
			bool bPushedSuccessful = false;

			try
			{
				navigationStack.Push(tag);
				comboBoxLookIn.SelectedIndex = comboBoxLookIn.Items.Add(tag.Name);
				bPushedSuccessful = true;

				if (bPopulateListView)
					RefreshTagItem(tag, false);

				SetNavigationBarState();
			}
			catch (Exception e)
			{
				// If the push itself succeeded but adding the combo entry failed, the stack is
				// popped again so it stays aligned with the combo entries.
				if (!bPushedSuccessful)
					navigationStack.Pop();

				MessageBox.Show(String.Format("Error navigating forward: {0}", e.Message), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Called on the UI thread through Invoke from GetChildrenCallback; each ListViewItem
		/// carries its child TagItem in Tag for the Open and double-click handlers.
		/// </summary>
		protected void PopulateListView(TagItem tag)
		{
			try
			{
				try
				{
					ListViewItem[] lvia = new ListViewItem[0];
					if (tag.Children != null)
					{
						lvia = new ListViewItem[tag.Children.Count];

						int i = 0;
						foreach (TagItem child in tag.Children)
						{
							lvia[i] = new ListViewItem(child.Name, GetImageIndex(child.Uri));
							lvia[i].Tag = child;
							i++;
						}
					}

					listView1.BeginUpdate();
					listView1.Clear();
					listView1.Items.AddRange(lvia);
					listView1.EndUpdate();

					SetNavigationBarState();
				}
				catch (Exception)
				{
				}
			}
			finally
			{
				// The finally block ends the busy state even when building the list fails, so the
				// handlers accept input again.
				lock (this)
				{
					Capture = false;
					Cursor.Current = Cursors.Default;

					m_bInAsyncOperation = false;
				}
			}
		}

		/// <summary>
		/// Sets the busy state, then starts GetChildrenOf asynchronously with the filter selected
		/// in the type box; the busy state is cleared in PopulateListView, or below if starting the
		/// call fails.
		/// </summary>
		protected void RefreshTagItem(TagItem tag, bool bForceCollectionRefresh)
		{
			lock (this)
			{
				Capture = true;
				Cursor.Current = Cursors.WaitCursor;

				m_bInAsyncOperation = true;
			}

			try
			{
				// A forced refresh drops the cached children and asks the server to refresh the
				// object, so the next GetChildrenOf fetches a fresh list.
				if (bForceCollectionRefresh)
				{
					tag.Children = null;
					remotingClient.RefreshObject(tag.Uri);
				}

				AsyncCallback ac = new AsyncCallback(GetChildrenCallback);
				GetChildrenDelegate getchildren = new GetChildrenDelegate(GetChildrenOf);
				getchildren.BeginInvoke(tag, (BaseObjectFilter)filterDefinitions[comboboxType.SelectedItem], ac, null);
			}
			catch (Exception e)
			{
				lock (this)
				{
					Capture = false;
					Cursor.Current = Cursors.Default;

					m_bInAsyncOperation = false;
				}
				MessageBox.Show(String.Format("Error refreshing item: {0}", e.Message), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		protected void SetNavigationBarState()
		{
		}

		//
		// Protected Properties
		//

		protected renvaTix.Server.DataCollector.IBaseObject RootObject
		{
			get
			{
				// A null URI is passed to get the root object.
				return remotingClient.GetObject(null);
			}
		}

		//
		// Callbacks
		//

		private void BrowseForm_Load(object sender, System.EventArgs e)
		{
			try
			{
				// center window
				IntPtr hParent = Win32Api.GetWindow(this.Handle, Win32Api.GW_OWNER);
				// With no owner window the dialog is centred on the desktop.
				if (hParent == System.IntPtr.Zero)
					hParent = Win32Api.GetDesktopWindow();

				Win32Api.RECT rcNewDlg = new Win32Api.RECT();
				Win32Api.RECT rcParent = new Win32Api.RECT();
				Win32Api.RECT rcCurrentDlg = new Win32Api.RECT();

				// Both rectangles are moved to the origin, then the parent's is shrunk by the
				// dialog size, leaving the free space in right and bottom. Example: an 800x600
				// parent at (100, 50) and a 500x380 dialog give Left 100 + 300/2 = 250 and Top 50
				// + 220/2 = 160.
				Win32Api.GetWindowRect(hParent, ref rcParent);
				Win32Api.GetWindowRect(this.Handle, ref rcCurrentDlg);

				Win32Api.CopyRect(ref rcNewDlg, ref rcParent);
				Win32Api.OffsetRect(ref rcCurrentDlg, -rcCurrentDlg.left, -rcCurrentDlg.top);
				Win32Api.OffsetRect(ref rcNewDlg, -rcNewDlg.left, -rcNewDlg.top);
				Win32Api.OffsetRect(ref rcNewDlg, -rcCurrentDlg.right, -rcCurrentDlg.bottom);
				this.Left = rcParent.left + rcNewDlg.right / 2;
				this.Top = rcParent.top + rcNewDlg.bottom / 2;
		
				try
				{
					// load icon

					ResourceManager resources = new ResourceManager("dfsSharpClient.Icons", Assembly.GetExecutingAssembly());
					Icon icon = new Icon(Assembly.GetExecutingAssembly().GetManifestResourceStream("dfsSharpClient.res.DfsApp2.ico"));
					this.Icon = icon;

					// prepare the object image list

					imageListObjectSmall.Images.Add(icon);
					// The images are added in the order GetImageIndex assumes, after the
					// application icon at index 0; the last three copies fill indices 13 to 15.
					imageListObjectSmall.Images.Add((Icon)resources.GetObject("Icon.EntireNetwork"));
					imageListObjectSmall.Images.Add((Icon)resources.GetObject("Icon.WindowsNetwork"));
					imageListObjectSmall.Images.Add((Icon)resources.GetObject("Icon.Domain"));
					imageListObjectSmall.Images.Add((Icon)resources.GetObject("Icon.Machine"));
					imageListObjectSmall.Images.Add((Icon)resources.GetObject("Icon.Share"));
					imageListObjectSmall.Images.Add((Icon)resources.GetObject("Icon.Export"));
					imageListObjectSmall.Images.Add((Icon)resources.GetObject("Icon.Directory"));
					imageListObjectSmall.Images.Add((Icon)resources.GetObject("Icon.UserGroup"));
					imageListObjectSmall.Images.Add((Icon)resources.GetObject("Icon.User"));
					imageListObjectSmall.Images.Add((Icon)resources.GetObject("Icon.DfsRoot"));
					imageListObjectSmall.Images.Add((Icon)resources.GetObject("Icon.DfsLink"));
					imageListObjectSmall.Images.Add((Icon)resources.GetObject("Icon.OrganizationalUnit"));
					imageListObjectSmall.Images.Add(icon);
					imageListObjectSmall.Images.Add(icon);
					imageListObjectSmall.Images.Add(icon);
				}
				catch (Exception ex)
				{
					Logging.LogException(ex, "Error loading icon");
				}

				// Sets the filter constraints from the menu check states before any listing is
				// loaded.
				AdjustFilters();

				// fill filter definition types
				foreach (DictionaryEntry de in filterDefinitions)
				{
					// Hashtable enumeration order does not follow insertion order, so the filter
					// preselected at index 0 is the first key enumerated; with no filters that
					// selection throws and the outer catch cancels the dialog.
					comboboxType.Items.Add(de.Key.ToString());
				}

				// prepare UI for filter search
				comboboxType.SelectedIndex = 0;

				// navigate to selection context

				if (selectionContext.Count > 0)
				{
					TagItem tag = null;
					foreach (string sUri in selectionContext)
					{
						renvaTix.Server.DataCollector.Uri uri = new renvaTix.Server.DataCollector.Uri(sUri);

						// The root is requested through RootObject instead of by its URI.
						if (uri.TypeName == "SxRootObject")
						{
							tag = new TagItem(RootObject, remotingClient);
						}
						else
						{
							tag = new TagItem(remotingClient.GetObject(uri), remotingClient);
						}

						PushTagItem(tag, false);
					}

					// Each level is pushed without loading its listing; only the last one, the
					// deepest level, is loaded.
					RefreshTagItem(tag, false);
				}
				else
				{
					TagItem tag = new TagItem(RootObject, remotingClient);
					PushTagItem(tag, true);
				}
			}
			catch (Exception ex)
			{
				Logging.LogException(ex, "Error loading BrowseForm");
				MessageBox.Show(String.Format("Error loading browse dialog: {0}", ex.Message), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				this.FinishDialog(DialogResult.Cancel);
			}
		}

		private void listView1_DoubleClick(object sender, System.EventArgs e)
		{
			// Input is ignored while a listing is loading, since the list still holds items of the
			// previous level.
			if (m_bInAsyncOperation)
				return;

			if (1 == listView1.SelectedItems.Count)
			{
				TagItem tag = (TagItem)listView1.SelectedItems[0].Tag;

				// A targeted object that cannot hold targeted types is picked at once; anything
				// else, including a targeted container, is entered.
				if (IsTargetedType(tag) && (!CanContainTargetedTypes(tag)))
				{
					selectedItems.Add(tag.Uri.ToString());
					FinishDialog(DialogResult.OK);
				}
				else
				{
					PushTagItem(tag, true);
				}
			}
		}

		private void toolBarNav_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			if (m_bInAsyncOperation)
				return;

			if (e.Button == buttonBack)
			{
				// The root is kept on the stack, so Back does nothing at the top level.
				if (navigationStack.Count > 1)
				{
					PopTagItem(true);
				}
			}
			else if (e.Button == buttonRefresh)
			{
				TagItem tag = (TagItem)navigationStack.Peek();
				RefreshTagItem(tag, true);
			}
			else if (e.Button == buttonViewMenu)
			{
				Point p = new Point(buttonViewMenu.Rectangle.Left, buttonViewMenu.Rectangle.Bottom);
				contextMenuViewOptions.Show(toolBarNav, p);
				// The button is a toggle, so it is released again after the menu closes to keep it
				// from staying pressed.
				buttonViewMenu.Pushed = false;
			}
		}

		private void buttonOpen_Click(object sender, System.EventArgs e)
		{
			if (m_bInAsyncOperation)
				return;

			bool bOpened = false;
			bool bOpenedByTextbox = false;

			// if something is typed into the filename textbox, bypass
			// the listview and see if it's something we can go to

			if (textBoxName.TextLength != 0)
			{
				// Matching is case-insensitive by comparing upper-case text; the same upper-case
				// text is sent to the server if nothing in the list matches.
				string sBaseName = textBoxName.Text.ToUpper();
				// iterate through the items in the list view to see if 
				// we want to treat this as a string selection instead of a
				// remoting request

				foreach (ListViewItem item in listView1.Items)
				{
					// Each match clears the selection first, so only the last matching item is
					// left selected.
					if (sBaseName == item.Text.ToUpper())
					{
						// we found a match, select it in the UI

						listView1.SelectedItems.Clear();
						item.Selected = true;
						bOpenedByTextbox = true; // the text box is cleared if this match is then entered as a container
					}
				}

				// if it's not in the current listview, query the server, but only
				// if we didn't find a match already

				if (!bOpenedByTextbox)
				{
					// A typed name not shown in the list is looked up on the server.
					IBaseObject obj = this.remotingClient.GetObjectByName(sBaseName);

					if (obj != null)
					{
						TagItem tag = new TagItem(obj, remotingClient);

						// An object that is both targeted and a container is entered instead of
						// picked: the block below resets bOpened and clears selectedItems.
						if (IsTargetedType(tag))
						{
							selectedItems.Add(tag.Uri.ToString());
							bOpened = true;
						}
						if (CanContainTargetedTypes(tag))
						{
							// we didn't find a match and this is something we don't
							// want to select, but this is a container object and we
							// can by virtue of that object navigate to it's child
							// types that we do want to select - so it's ok to go there

							// bOpened may already be true here, when the object is itself
							// targeted; that pick is dropped and the container is entered
							// instead.

							// oh and finally, clear the textbox after successfully selecting 
							// an item and navigating to the container

							bOpened = false; // set this to false, we're passing the object onwards
							selectedItems.Clear();
							PushTagItem(tag, true);
							textBoxName.Clear();
						}
						else if (!bOpened)
						{
							// we got an object from the server, but it's of the wrong type
							// report this and leave it to the user to find something else

							MessageBox.Show(this, "Invalid object type.", "Browse Info", MessageBoxButtons.OK, MessageBoxIcon.Error);

							return; // leave now
						}
					}
					else
					{
						MessageBox.Show(this, "Unable to find item.", "Browse Info", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        
						return; // leave now
					}
					// The list still shows the previous level, so its selection is cleared to keep
					// the block below from acting on it.
					listView1.SelectedItems.Clear();
				}
			}

			// select a single item or multiple items from the list

			{
				// A single targeted item is picked; a non-targeted one is entered, and text that
				// matched it is cleared.
				if (1 == listView1.SelectedItems.Count)
				{
					TagItem tag = (TagItem)listView1.SelectedItems[0].Tag;

					if (IsTargetedType(tag))
					{
						selectedItems.Add(tag.Uri.ToString());
						bOpened = true;
					}
					else
					{
						selectedItems.Clear();
						PushTagItem(tag, true);

						if (bOpenedByTextbox)
						{
							textBoxName.Clear();
						}
					}
				}
				else if (listView1.SelectedItems.Count > 0)
				{
					// With several items selected, all must be targeted: for example three
					// selected items where the second is not targeted clear selectedItems and
					// leave the dialog open.
					bOpened = true;
					foreach (ListViewItem item in listView1.SelectedItems)
					{
						TagItem tag = (TagItem)item.Tag;
						if (!IsTargetedType(tag))
						{
							bOpened = false;
							selectedItems.Clear();
							break;
						}
						else
							selectedItems.Add(tag.Uri.ToString());
					}
				}
			}
			
			// if we found a selectable item, we can finish the dialog here

			if (bOpened)
				FinishDialog(DialogResult.OK);
		}

		private void comboBoxLookIn_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if (m_bInAsyncOperation)
				return;

			// Acts only when an entry above the last one is chosen. Push and Pop select the last
			// entry themselves, so their own selection changes fall through here without popping
			// again. Example: entries Root, Domain, Machine, Share and Domain chosen: the loop
			// pops Share, then the final pop removes Machine and refreshes Domain. No entry (-1,
			// as Mono reports while the selected entry is removed) pops nothing.
			if (comboBoxLookIn.SelectedIndex >= 0 && comboBoxLookIn.SelectedIndex < comboBoxLookIn.Items.Count - 1)
			{
				while (comboBoxLookIn.SelectedIndex < comboBoxLookIn.Items.Count - 2)
				{
					PopTagItem(false);
				}
				PopTagItem(true);
			}
		}

		private void BrowseForm_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			if (m_bInAsyncOperation)
				return;

			// Character 8 is backspace; index 0 is the root, which is never popped.
			if (e.KeyChar == 8 && comboBoxLookIn.SelectedIndex > 0) // backspace
			{
				PopTagItem(true);
			}
		}

		private void menuItemShowHiddenShares_Click(object sender, System.EventArgs e)
		{
			menuItemShowHiddenShares.Checked = !menuItemShowHiddenShares.Checked;

			AdjustFilters();

			// refresh the view
			TagItem tag = (TagItem)navigationStack.Peek();
			// AdjustFilters reloads with the cached children, so they are dropped here and the
			// listing is loaded again under the new filter.
			tag.Children = null;
			RefreshTagItem(tag, false);
		}

		private void menuItemShowWorkstations_Click(object sender, System.EventArgs e)
		{
			menuItemShowWorkstations.Checked = !menuItemShowWorkstations.Checked;

			AdjustFilters();

			// refresh the view
			TagItem tag = (TagItem)navigationStack.Peek();
			tag.Children = null;
			RefreshTagItem(tag, false);
		}

		private void BrowseForm_MouseEvent(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			lock (this)
			{
				// Keeps the wait cursor and mouse capture for as long as a listing is loading.
				if (m_bInAsyncOperation)
				{
					Cursor.Current = Cursors.WaitCursor;
					Capture = true;
				}
			}
		}

		private void BrowseForm_MouseEnterExitHover(object sender, System.EventArgs e)
		{
			lock (this)
			{
				if (m_bInAsyncOperation)
				{
					Cursor.Current = Cursors.WaitCursor;
					Capture = true;
				}
			}
		}

		//
		// Nested Types
		//

		protected class TagItem
		{
			/// <summary>
			/// Built from the summary properties of a listed child; the full object is fetched
			/// through the remoting client only when BaseObject is first read.
			/// </summary>
			public TagItem(BaseObjectBasicProperties o, ObjectFactoryClient rc)
			{
				m_basicProperties = o;
				m_remotingClient = rc;
			}

			/// <summary>
			/// Built from an object already at hand; the empty basic properties make Uri and Name
			/// read their values from that object.
			/// </summary>
			public TagItem(renvaTix.Server.DataCollector.IBaseObject ibo, ObjectFactoryClient rc)
			{
				m_basicProperties = new BaseObjectBasicProperties();
				m_iBaseObject = ibo;
			}

			/// <summary>
			/// Each lazy property fetches once and keeps the result, so later reads make no further
			/// server calls.
			/// </summary>
			public IBaseObject BaseObject
			{
				get
				{
					if (m_iBaseObject == null)
					{
						m_iBaseObject = m_remotingClient.GetObject(this.Uri);
					}
					return m_iBaseObject;
				}
			}

			public System.Collections.ArrayList ContainedTypes
			{
				get
				{
					if (m_alContainedTypes == null)
					{
						m_alContainedTypes = this.BaseObject.GetContainedTypes(true);
					}
					return m_alContainedTypes;
				}
			}

			public renvaTix.Server.DataCollector.Uri Uri
			{
				get
				{
					// The URI comes from the basic properties when set, else from the object's Id,
					// which is stored for later reads.
					if (m_basicProperties.ID == null)
					{
						m_basicProperties.ID = this.BaseObject.Id;
					}
					return m_basicProperties.ID;
				}
			}

			public String Name
			{
				get
				{
					if (m_basicProperties.Name == null)
					{
						m_basicProperties.Name = this.BaseObject.Name;
					}
					return m_basicProperties.Name;
				}
			}
			
			/// <summary>
			/// Null means not yet loaded; GetChildrenOf fills it and refreshes reset it to null.
			/// </summary>
			public System.Collections.ArrayList Children
			{
				get
				{
					return m_childrenTagItems;
				}
				set
				{
					m_childrenTagItems = value;
				}
			}

			//
			// Member Variables
			//

			private BaseObjectBasicProperties m_basicProperties;
			private ObjectFactoryClient m_remotingClient;
			private renvaTix.Server.DataCollector.IBaseObject m_iBaseObject;
			private System.Collections.ArrayList m_alContainedTypes;
			private System.Collections.ArrayList m_childrenTagItems;
		}

		//
		// Delegates
		//

		protected delegate TagItem GetChildrenDelegate(TagItem tag, BaseObjectFilter filter);
		protected delegate void PopulateListViewDelegate(TagItem tag);
	}
}
