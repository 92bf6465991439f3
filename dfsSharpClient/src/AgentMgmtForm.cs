/*
 * Shows the agents known to a remote server in one list view, lets the user queue management
 * actions against selected agents in a second list view, and runs that queue on background
 * threads. AgentMgmtForm_Load creates the per-action target dictionaries and starts
 * AsyncRefreshAgentList, whose worker walks the remote tree from root to agents and builds TagItem
 * rows; PopulateAgentList shows them and fetches each agent's details asynchronously. Each user
 * action rebuilds agent URIs from the selected rows, drops conflicting targets in
 * CheckAgainstInstructionList and queues an Instruction. Commit runs every Instruction on its own
 * worker, while m_InstructionsInFlight, changed under a lock, drives the busy state.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;
using System.Resources;
using RemotingTypes;
using static RemotingTypes.Enums;
using RemotingTypes.ErrorHandling;
using renvaTix.Server.DataCollector;
using renvaTix.Server.DataCollector.Filters;
using renvaTix.Server.RemotingServices;
using Uri = renvaTix.Server.DataCollector.Uri;

namespace dfsSharpClient
{
	/// <summary>
	/// Dialog for deploying and managing agents.
	/// </summary>
	public class AgentMgmtForm : dfsSharpClient.NHelpForm
	{
		#region private members

		////////////////////////////////////////////////////////////////////////////////
		protected class TagItem
		{
			/// <summary>
			/// Per-agent row data; each agent list row keeps one in its Tag. The constructor fills
			/// every text field with "Unknown" and the port with 6001, so a row can be shown before
			/// GetDetailOf has read the real values from the remote agent object. ID starts at -1
			/// and only becomes a row index when RefreshAgentList assigns it.
			/// </summary>
			public TagItem(BaseObjectBasicProperties o, AgentType type, PlatformType platType)
			{
				m_basicProperties = o;
				m_ID = -1;
				m_Type = type;
				m_Status = "Unknown";
				m_Version = "Unknown";
				m_DeployedBy = "Unknown";
				m_DeployedOn = "Unknown";
				m_Username = "Unknown";
				m_Password = "Unknown";
				// Placeholder port until GetDetailOf copies ListenPort from the agent;
				// SetPortUserEvent and PropUserEvent compare against whatever value is here.
				m_ListeningPort = 6001;
				m_PlatformType = platType;
				m_ServerName = "Unknown";
				m_Brand = Brand.Unknown;
				m_LastHealthCheckTime = "Unknown";
				m_LastEventRecordId = -1;
				m_AppSnapSaveLoc = "";
			}
			/// <summary>
			/// RefreshAgentList sets this to the item's position in the array it returns (0, 1,
			/// 2...). ShowDetailOf and PopulateDetail find the matching row by comparing IDs, so
			/// IDs are only unique within one refresh.
			/// </summary>
			public int ID
			{
				get { return m_ID; }
				set { m_ID = value; }
			}
			public string Name
			{
				get { return m_basicProperties.Name; }
			}
			/// <summary>
			/// The remote object's identifier from the basic properties; GetDetailOf refreshes and
			/// fetches the agent object through it, and PopulateAgentList uses it to pick the row
			/// icon.
			/// </summary>
			public Uri Uri
			{
				get { return m_basicProperties.ID; }
			}
			public AgentType Type
			{
				get { return m_Type; }
			}
			public string MachineName
			{
				get { return m_MachineName; }
				set { m_MachineName = value; }
			}
			public string Status
			{
				get { return m_Status; }
				set { m_Status = value; }
			}
			/// <summary>
			/// Numeric status read from the agent; the context menu popup decides which start,
			/// stop, pause and resume items to enable from this value, while Status holds only the
			/// display text.
			/// </summary>
			public AgentStatus StatusCode
			{
				get { return m_StatusCode; }
				set { m_StatusCode = value; }
			}
			public string Version
			{
				get { return m_Version; }
				set { m_Version = value; }
			}
			public string DeployedBy
			{
				get { return m_DeployedBy; }
				set { m_DeployedBy = value; }
			}
			/// <summary>
			/// Local-time install date kept as a DateTime so the Deployed On column (index 6) sorts
			/// chronologically; DeployedOn below is only the formatted text.
			/// </summary>
			public DateTime DeployedOnDateTime
			{
				get { return m_DeployedOnDateTime; }
				set { m_DeployedOnDateTime = value; }
			}
			/// <summary>
			/// Display form of the install date, built in GetDetailOf as short date plus long time
			/// in the current culture.
			/// </summary>
			public string DeployedOn
			{
				get { return m_DeployedOn; }
				set { m_DeployedOn = value; }
			}
			/// <summary>
			/// GetDetailOf copies the agent's account name here and also into DeployedBy;
			/// SetCredUserEvent and PropUserEvent use it to seed their dialogs.
			/// </summary>
			public string Username
			{
				get { return m_Username; }
				set { m_Username = value; }
			}
			/// <summary>
			/// GetDetailOf always resets this to an empty string, so after details load every agent
			/// reports "" and credential dialogs start with a blank password.
			/// </summary>
			public string Password
			{
				get { return m_Password; }
				set { m_Password = value; }
			}
			public int ListeningPort
			{
				get { return m_ListeningPort; }
				set { m_ListeningPort = value; }
			}
			public PlatformType PlatformType
			{
				get { return m_PlatformType; }
			}
			public string ServerName
			{
				get { return m_ServerName; }
				set { m_ServerName = value; }
			}
			public Brand Brand
			{
				get { return m_Brand; }
				set { m_Brand = value; }
			}
			/// <summary>
			/// Formatted from the agent's HealthCheck time by GetDetailOf; unlike DeployedOn it is
			/// formatted without conversion to local time.
			/// </summary>
			public string LastHealthCheckTime
			{
				get { return m_LastHealthCheckTime; }
				set { m_LastHealthCheckTime = value; }
			}
			/// <summary>
			/// Copied from the agent's EventRecordId in GetDetailOf; -1 means details have not been
			/// read yet.
			/// </summary>
			public int LastEventRecordId
			{
				get { return m_LastEventRecordId; }
				set { m_LastEventRecordId = value; }
			}
			public Guid Guid
			{
				get { return m_Guid; }
				set { m_Guid = value; }
			}
			public string AppSnapSaveLocation
			{
				get { return m_AppSnapSaveLoc; }
				set { m_AppSnapSaveLoc = value; }
			}
			
			/// <summary>
			/// Set once in the constructor; Name and Uri read through it, so they never change for
			/// the life of the item.
			/// </summary>
			private BaseObjectBasicProperties m_basicProperties;
			private string m_MachineName;
			private int m_ID;
			private AgentType m_Type;
			private string m_Status;
			private AgentStatus m_StatusCode;
			private string m_Version;
			private string m_DeployedBy;
			private DateTime m_DeployedOnDateTime;
			private string m_DeployedOn;
			private string m_Username;
			private string m_Password;
			private int m_ListeningPort;
			private PlatformType m_PlatformType;
			private string m_ServerName;
			private Brand m_Brand;
			private string m_LastHealthCheckTime;
			private int m_LastEventRecordId;
			private Guid m_Guid;
			private string m_AppSnapSaveLoc;
		}
		////////////////////////////////////////////////////////////////////////////////
		
		
		////////////////////////////////////////////////////////////////////////////////
		public enum InstructionType : int
		{
			/// <summary>
			/// Each value except Invalid has its own target dictionary, its own branch in
			/// AddInstruction, CheckAgainstInstructionList, ExecuteInstruction and both removal
			/// paths; adding a value means updating all of them.
			/// </summary>
			Invalid = 0,
			Deploy,
			Upgrade,
			Uninstall,
			Purge,
			SetCredentials,
			SetListeningPort,
			SetAppSnapSaveLocation,
			StartAgent,
            StopAgent,
            RestartAgent,
            PauseAgent,
            ResumeAgent
		};
		
		public enum AgentType : int
		{
			/// <summary>
			/// The form's own agent classification, separate from RemotingTypes.Enums.AgentType.
			/// PrimaryServer and MonitoringAgent both map to the remoting Server type in
			/// AgentTypeToRemotingAgentType. The numeric order here is what the Type column sort
			/// compares.
			/// </summary>
			Invalid = 0,
			ReplicationAgent,
			MonitoringAgent,
			PrimaryServer
		};
		//////////////////////////////////////////////////////////////////////////////
		protected class Instruction
		{
			/// <summary>
			/// Copies the targets and parameters into arrays owned by the instruction, so later
			/// changes to the caller's arrays do not alter a queued action. An empty targets array
			/// leaves Targets null, an empty or null param leaves Parameter null, and a null
			/// targets array throws inside the try, which shows an error box with only Type set.
			/// </summary>
			public Instruction(InstructionType type, string[] targets, string[] param)
			{
				try
				{
					m_Type = type;
					// Targets are agent URI strings as produced by the *UserEvent methods and
					// buttonDeploy_Click.
					if (targets.Length > 0)
					{
						m_Targets = new string[targets.Length];
						targets.CopyTo(m_Targets, 0);
					}
					// Parameter stays null unless at least one value is supplied;
					// ExecuteInstruction and AddInstructionToList both check for null before
					// indexing.
					m_Param = null;
					if (param != null && param.Length > 0)
					{
						m_Param = new string[param.Length];
						param.CopyTo(m_Param, 0);
					}
				}
				catch (Exception e)
				{
					// Any failure is reported to the user instead of propagating, so the caller
					// always receives an object.
					System.Windows.Forms.MessageBox.Show(string.Format("Error creating new instruction object}: {0}", e.Message), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
			/// <summary>
			/// Single-value form used for SetListeningPort (port as text) and
			/// SetAppSnapSaveLocation (path); the value is wrapped in a one-element array so it is
			/// read as Parameter[0]. A null value leaves Parameter null.
			/// </summary>
			public Instruction(InstructionType type, string[] targets, string param)
			{
				try
				{
					m_Type = type;
					if (targets.Length > 0)
					{
						m_Targets = new string[targets.Length];
						targets.CopyTo(m_Targets, 0);
					}
					m_Param = null;
					// An empty string is still stored here; only null is treated as "no
					// parameter".
					if (param != null)
					{
						m_Param = new string[1];
						m_Param[0] = param;
					}
				}
				catch (Exception e)
				{
					System.Windows.Forms.MessageBox.Show(string.Format("Error creating new instruction object}: {0}", e.Message), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
			/// <summary>
			/// Parameterless form, used for Upgrade, Purge, Uninstall with existing credentials and
			/// the five agent-control actions.
			/// </summary>
			public Instruction(InstructionType type, string[] targets)
			{
				try
				{
					m_Type = type;
					if (targets.Length > 0)
					{
						m_Targets = new string[targets.Length];
						targets.CopyTo(m_Targets, 0);
					}
					m_Param = null;
				}
				catch (Exception e)
				{
					System.Windows.Forms.MessageBox.Show(string.Format("Error creating new instruction object}: {0}", e.Message), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
			/// <summary>
			/// Private so an instruction cannot be built without a type and target list.
			/// </summary>
			private Instruction()
			{
			}
			public InstructionType Type
			{
				get { return m_Type; }
			}
			public string[] Targets
			{
				get { return m_Targets; }
			}
			/// <summary>
			/// Layout depends on Type: Deploy uses [username, password, port], SetCredentials uses
			/// [username, password], Uninstall optionally uses [username, password],
			/// SetListeningPort uses [port] and SetAppSnapSaveLocation uses [path].
			/// </summary>
			public string[] Parameter
			{
				get { return m_Param; }
			}
			
			private InstructionType m_Type;
			private string[] m_Targets;
			private string[] m_Param;
		}
		///////////////////////////////////////////////////////////////////////////////
		
		
		///////////////////////////////////////////////////////////////////////////////
        private class AgentListItemComparer : System.Collections.IComparer
        {
            /// <summary>
            /// Sorts agent list rows by one column. The sort direction is not stored here: each
            /// comparison asks the owning form, found through ListView.Tag (set to the form in
            /// AgentMgmtForm_Load), for the column's bit in its BitArray.
            /// </summary>
            public AgentListItemComparer() 
			{
				col = 0;
			}
            public AgentListItemComparer(int column)
            {
                col = column;
            }
            public int Compare(Object x, Object y)
            {
				// Get the AgentMgmtForm instance that has this 
				// agent list as tag.
				AgentMgmtForm form = (AgentMgmtForm)((ListViewItem)x).ListView.Tag;
				// Determine whether we are sorting ascending or descending.
				bool bSortAsc = form.AgentListColumnHeaderSort(col);

                // The Type column compares the TagItem enum values rather than the display text.
                // With the flag set, a larger value sorts first: PrimaryServer (3) comes before
                // MonitoringAgent (2), which comes before ReplicationAgent (1).
                if (col == 1)
                {
                    // Type column
                    AgentMgmtForm.TagItem item1 = (AgentMgmtForm.TagItem)((ListViewItem)x).Tag;
                    // Both rows must carry a TagItem in Tag; a row without one throws on the
                    // property access.
                    AgentMgmtForm.TagItem item2 = (AgentMgmtForm.TagItem)((ListViewItem)y).Tag;
                    if ((int)item1.Type < (int)item2.Type)
                    {
                        if (!bSortAsc) return -1;
                        return 1;
                    }
                    if ((int)item1.Type > (int)item2.Type)
                    {
                        if (!bSortAsc) return 1;
                        return -1;
                    }
                    // Equal types keep no defined relative order, since the list view's sort is
                    // not guaranteed stable.
                    return 0;
                }
                else if (col == 2)
                {
                    // Status column
                    if (!bSortAsc) return String.Compare(((ListViewItem)y).SubItems[col].Text, ((ListViewItem)x).SubItems[col].Text);
                    // Status is compared as text with String.Compare, so "Not Responding" sorts
                    // before "Running" and "Stopped"; a cleared flag swaps the operands to reverse
                    // the order.
                    return String.Compare(((ListViewItem)x).SubItems[col].Text, ((ListViewItem)y).SubItems[col].Text);
                }else if (col == 6)
                {
                    // Deployed On column
                    AgentMgmtForm.TagItem item1 = (AgentMgmtForm.TagItem)((ListViewItem)x).Tag;
                    AgentMgmtForm.TagItem item2 = (AgentMgmtForm.TagItem)((ListViewItem)y).Tag;
                    // Deployed On compares the stored DateTime, not the formatted text. With the
                    // flag set the earlier install date sorts first; with it cleared, the later
                    // one does.
                    if (item1.DeployedOnDateTime < item2.DeployedOnDateTime)
                    {
                        if (!bSortAsc) return 1;
                        return -1;
                    }
                    if (item1.DeployedOnDateTime > item2.DeployedOnDateTime)
                    {
                        if (!bSortAsc) return -1;
                        return 1;
                    }
                    // Two agents installed at the same instant compare equal.
                    return 0;
                }
                else
                {
                    // Every other column compares the subitem text, so numbers sort as text:
                    // "10000" comes before "6001" because '1' precedes '6'. Both rows need at
                    // least col + 1 subitems, which holds once ShowDetailOf has padded them to
                    // ten.
                    if (!bSortAsc) return String.Compare(((ListViewItem)y).SubItems[col].Text, ((ListViewItem)x).SubItems[col].Text);
                    return String.Compare(((ListViewItem)x).SubItems[col].Text, ((ListViewItem)y).SubItems[col].Text);
                }
            }
            private int col;
        };
		///////////////////////////////////////////////////////////////////////////////
	      
       
		///////////////////////////////////////////////////////////////////////////////
        private class ActionListItemComparer : System.Collections.IComparer
        {
            /// <summary>
            /// Sorts action list rows by one column, reading the direction from the form's action
            /// list BitArray through ListView.Tag, in the same way as the agent list comparer.
            /// </summary>
            public ActionListItemComparer() 
			{
				col = 0;
			}
            public ActionListItemComparer(int column)
            {
                col = column;
            }
            public int Compare(Object x, Object y)
            {
				// Get the AgentMgmtForm instance that has this 
				// action list as tag.
				AgentMgmtForm form = (AgentMgmtForm)((ListViewItem)x).ListView.Tag;
				// Determine whether we are sorting ascending or descending.
				bool bSortAsc = form.ActionListColumnHeaderSort(col);
				
				// ActionListItems may have more subitems than the Columns limit.
				if ( (((ListViewItem)x).SubItems.Count > col) && (((ListViewItem)y).SubItems.Count > col) )
				{
       				// Both rows have the column, so the text decides; a cleared flag swaps the
       				// operands for descending order.
       				if (!bSortAsc) return String.Compare(((ListViewItem)y).SubItems[col].Text, ((ListViewItem)x).SubItems[col].Text);
					return String.Compare(((ListViewItem)x).SubItems[col].Text, ((ListViewItem)y).SubItems[col].Text);
				}
				else if ( (((ListViewItem)x).SubItems.Count <= col) && (((ListViewItem)y).SubItems.Count > col) )
				{
					// Only x lacks the column. With the flag set the shorter row sorts first (-1);
					// with it cleared it sorts last (1).
					if (!bSortAsc) return 1;
					return -1;
				}
				else if ( (((ListViewItem)y).SubItems.Count <= col) && (((ListViewItem)x).SubItems.Count > col) )
				{
					// Mirror of the previous case: only y lacks the column, so the signs are
					// reversed.
					if (!bSortAsc) return -1;
					return 1;
				}
				else
				{
					// Neither row has the column, so they compare equal.
					return 0;
				}
           }
            private int col;
        };
		///////////////////////////////////////////////////////////////////////////////
		#endregion
		
		#region public methods
		/////////////////////////////////////////////////////////////////////////////////
        public string ServerName
        {
            // Pass-through to the remoting client. If creating the client failed in the
            // constructor, m_RemotingClient is null and either accessor throws.
            set { m_RemotingClient.ServerName = value; }
            get { return m_RemotingClient.ServerName;  }
        }

        /////////////////////////////////////////////////////////////////////////////////
        public bool AgentListColumnHeaderSort(int col)
        {
        	// A column index beyond the BitArray gives false instead of throwing; the array is
        	// sized to the column count in AgentMgmtForm_Load.
        	if (m_AgentListColumnHeaderSort.Count <= col)
        		return false;
            return m_AgentListColumnHeaderSort[col];
        }

        /////////////////////////////////////////////////////////////////////////////////
        public bool ActionListColumnHeaderSort(int col)
        {
        	// Same bounds rule for the action list's direction bits.
        	if (m_ActionListColumnHeaderSort.Count <= col)
        		return false;
            return m_ActionListColumnHeaderSort[col];
        }
		
		#endregion
		
		#region protected members
		////////////////////////////////////////////////////////////////////////////////
		public delegate string FormatAllaTorMessageDelegate(uint hr, string text);
		////////////////////////////////////////////////////////////////////////////////
		
		
		////////////////////////////////////////////////////////////////////////////////
		protected delegate TagItem GetDetailDelegate(TagItem item);
		////////////////////////////////////////////////////////////////////////////////
		
		
		////////////////////////////////////////////////////////////////////////////////
		protected delegate void PopulateAgentListDelegate(TagItem[] itemList);
		////////////////////////////////////////////////////////////////////////////////
		
		
		////////////////////////////////////////////////////////////////////////////////
		protected delegate void PopulateDetailDelegate(TagItem item);
		////////////////////////////////////////////////////////////////////////////////
		
		
		////////////////////////////////////////////////////////////////////////////////
		protected delegate TagItem[] RefreshAgentListDelegate();
		////////////////////////////////////////////////////////////////////////////////
		
		
		////////////////////////////////////////////////////////////////////////////////
		protected delegate ListViewItem ExecuteInstructionDelegate(Instruction item, ListViewItem lvItem);
		////////////////////////////////////////////////////////////////////////////////
		
		
		////////////////////////////////////////////////////////////////////////////////
		protected delegate Uri[] KickHealthCheckDelegate();
		////////////////////////////////////////////////////////////////////////////////
		
		
		////////////////////////////////////////////////////////////////////////////////
		protected delegate Uri[] KickAgentHealthCheckDelegate(Uri[] item);
		////////////////////////////////////////////////////////////////////////////////
		#endregion


        /////////////////////////////////////////////////////////////////////////////////
        public AgentMgmtForm()
        {
            // Required for Windows Form Designer support
            InitializeComponent();
            // Set the help topic id from the helpids.h generated by buildHelpSet.exe.
            HelpTopicID = 1290;

            // Stays null until the owner assigns it. Every AgentManagementException handler in
            // this class calls it to format the HRESULT, so it must be set before any remote call
            // can fail.
            FormatAllaTorMessageFunction = null;

            // Construct our remoting objects.
            try
            {
                // Any exception from creating the client is swallowed, which leaves
                // m_RemotingClient null and lets the dialog still open.
                m_RemotingClient = new ObjectFactoryClient();
                // Zero means no instructions are executing, so IsActionListBusy starts false.
                m_InstructionsInFlight = 0;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Builds the two list views and their buttons. The agent list's ten columns fix the
        /// SubItems indices used everywhere else: 0 machine, 1 type, 2 status, 3 version, 4 headed
        /// Running As showing DeployedBy, 5 headed Deployed By showing ServerName, 6 deployed on, 7
        /// port, 8 platform, 9 save location. The action list's three columns match the three
        /// strings built in AddInstructionToList.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(AgentMgmtForm));
            this.imageListObjectSmall = new System.Windows.Forms.ImageList(this.components);
            this.imageListObjectBig = new System.Windows.Forms.ImageList(this.components);
            this.imageListButtons = new System.Windows.Forms.ImageList(this.components);
            this.panelTop = new System.Windows.Forms.Panel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.buttonRefresh = new System.Windows.Forms.Button();
            this.buttonSetSaveLoc = new System.Windows.Forms.Button();
            this.buttonSetPort = new System.Windows.Forms.Button();
            this.buttonSetCred = new System.Windows.Forms.Button();
            this.buttonPurge = new System.Windows.Forms.Button();
            this.buttonUninstall = new System.Windows.Forms.Button();
            this.buttonUpgrade = new System.Windows.Forms.Button();
            this.buttonDeploy = new System.Windows.Forms.Button();
            this.listViewAgentList = new System.Windows.Forms.ListView();
            this.columnHeaderMachine = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderType = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderStatus = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderVersion = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderDeployedBy = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderServerName = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderDeployedOn = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderPort = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderPlatform = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderSaveLoc = new System.Windows.Forms.ColumnHeader();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.panelBottom = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.buttonRemoveAction = new System.Windows.Forms.Button();
            this.buttonCommit = new System.Windows.Forms.Button();
            this.listViewActionList = new System.Windows.Forms.ListView();
            this.columnHeaderAction = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderTarget = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderParam = new System.Windows.Forms.ColumnHeader();
            this.panelTop.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panelBottom.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // imageListObjectSmall
            // 
            this.imageListObjectSmall.ImageSize = new System.Drawing.Size(16, 16);
            this.imageListObjectSmall.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // imageListObjectBig
            // 
            this.imageListObjectBig.ImageSize = new System.Drawing.Size(32, 32);
            this.imageListObjectBig.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // imageListButtons
            // 
            this.imageListButtons.ImageSize = new System.Drawing.Size(16, 16);
            this.imageListButtons.TransparentColor = System.Drawing.Color.White;
            // 
            // panelTop
            // 
            this.panelTop.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelTop.Controls.Add(this.panel1);
            this.panelTop.Controls.Add(this.listViewAgentList);
            this.panelTop.Location = new System.Drawing.Point(0, 0);
            this.panelTop.Name = "panelTop";
            this.panelTop.Size = new System.Drawing.Size(824, 288);
            this.panelTop.TabIndex = 0;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.buttonRefresh);
            this.panel1.Controls.Add(this.buttonSetSaveLoc);
            this.panel1.Controls.Add(this.buttonSetPort);
            this.panel1.Controls.Add(this.buttonSetCred);
            this.panel1.Controls.Add(this.buttonPurge);
            this.panel1.Controls.Add(this.buttonUninstall);
            this.panel1.Controls.Add(this.buttonUpgrade);
            this.panel1.Controls.Add(this.buttonDeploy);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(824, 40);
            this.panel1.TabIndex = 1;
            // 
            // buttonRefresh
            // 
            this.buttonRefresh.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonRefresh.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.buttonRefresh.Location = new System.Drawing.Point(688, 8);
            this.buttonRefresh.Name = "buttonRefresh";
            this.buttonRefresh.Size = new System.Drawing.Size(88, 23);
            this.buttonRefresh.TabIndex = 7;
            this.buttonRefresh.Text = "Refresh";
            this.buttonRefresh.Click += new System.EventHandler(this.buttonRefresh_Click);
            // 
            // buttonSetSaveLoc
            // 
            this.buttonSetSaveLoc.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonSetSaveLoc.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.buttonSetSaveLoc.Location = new System.Drawing.Point(560, 8);
            this.buttonSetSaveLoc.Name = "buttonSetSaveLoc";
            this.buttonSetSaveLoc.Size = new System.Drawing.Size(120, 23);
            this.buttonSetSaveLoc.TabIndex = 6;
            this.buttonSetSaveLoc.Text = "Set Save Location...";
            this.buttonSetSaveLoc.Click += new System.EventHandler(this.buttonSetSaveLoc_Click);
            // 
            // buttonSetPort
            // 
            this.buttonSetPort.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonSetPort.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.buttonSetPort.Location = new System.Drawing.Point(440, 8);
            this.buttonSetPort.Name = "buttonSetPort";
            this.buttonSetPort.Size = new System.Drawing.Size(112, 23);
            this.buttonSetPort.TabIndex = 5;
            this.buttonSetPort.Text = "Set Listening Port...";
            this.buttonSetPort.Click += new System.EventHandler(this.buttonSetPort_Click);
            // 
            // buttonSetCred
            // 
            this.buttonSetCred.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonSetCred.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.buttonSetCred.Location = new System.Drawing.Point(328, 8);
            this.buttonSetCred.Name = "buttonSetCred";
            this.buttonSetCred.Size = new System.Drawing.Size(104, 23);
            this.buttonSetCred.TabIndex = 4;
            this.buttonSetCred.Text = "Set Credentials...";
            this.buttonSetCred.Click += new System.EventHandler(this.buttonSetCred_Click);
            // 
            // buttonPurge
            // 
            this.buttonPurge.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonPurge.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.buttonPurge.Location = new System.Drawing.Point(248, 8);
            this.buttonPurge.Name = "buttonPurge";
            this.buttonPurge.Size = new System.Drawing.Size(72, 23);
            this.buttonPurge.TabIndex = 3;
            this.buttonPurge.Text = "Purge";
            this.buttonPurge.Click += new System.EventHandler(this.buttonPurge_Click);
            // 
            // buttonUninstall
            // 
            this.buttonUninstall.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonUninstall.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.buttonUninstall.Location = new System.Drawing.Point(168, 8);
            this.buttonUninstall.Name = "buttonUninstall";
            this.buttonUninstall.Size = new System.Drawing.Size(72, 23);
            this.buttonUninstall.TabIndex = 2;
            this.buttonUninstall.Text = "Uninstall...";
            this.buttonUninstall.Click += new System.EventHandler(this.buttonUninstall_Click);
            // 
            // buttonUpgrade
            // 
            this.buttonUpgrade.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonUpgrade.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.buttonUpgrade.Location = new System.Drawing.Point(88, 8);
            this.buttonUpgrade.Name = "buttonUpgrade";
            this.buttonUpgrade.Size = new System.Drawing.Size(72, 23);
            this.buttonUpgrade.TabIndex = 1;
            this.buttonUpgrade.Text = "Upgrade";
            this.buttonUpgrade.Click += new System.EventHandler(this.buttonUpgrade_Click);
            // 
            // buttonDeploy
            // 
            this.buttonDeploy.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonDeploy.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.buttonDeploy.Location = new System.Drawing.Point(8, 8);
            this.buttonDeploy.Name = "buttonDeploy";
            this.buttonDeploy.Size = new System.Drawing.Size(72, 23);
            this.buttonDeploy.TabIndex = 0;
            this.buttonDeploy.Text = "Deploy...";
            this.buttonDeploy.Click += new System.EventHandler(this.buttonDeploy_Click);
            // 
            // listViewAgentList
            // 
            this.listViewAgentList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listViewAgentList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderMachine,
            this.columnHeaderType,
            this.columnHeaderStatus,
            this.columnHeaderVersion,
            this.columnHeaderDeployedBy,
            this.columnHeaderServerName,
            this.columnHeaderDeployedOn,
            this.columnHeaderPort,
            this.columnHeaderPlatform,
            this.columnHeaderSaveLoc});
            this.listViewAgentList.FullRowSelect = true;
            this.listViewAgentList.HideSelection = false;
            this.listViewAgentList.LargeImageList = this.imageListObjectBig;
            this.listViewAgentList.Location = new System.Drawing.Point(0, 40);
            this.listViewAgentList.Name = "listViewAgentList";
            this.listViewAgentList.Size = new System.Drawing.Size(824, 248);
            this.listViewAgentList.SmallImageList = this.imageListObjectSmall;
            this.listViewAgentList.TabIndex = 0;
            this.listViewAgentList.View = System.Windows.Forms.View.Details;
            this.listViewAgentList.Click += new System.EventHandler(this.listViewAgentList_Click);
            this.listViewAgentList.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listViewAgentList_ColumnClick);
            this.listViewAgentList.SelectedIndexChanged += new System.EventHandler(this.listViewAgentList_SelectedIndexChanged);
            // 
            // columnHeaderMachine
            // 
            this.columnHeaderMachine.Text = "Machine";
            this.columnHeaderMachine.Width = 151;
            // 
            // columnHeaderType
            // 
            this.columnHeaderType.Text = "Type";
            this.columnHeaderType.Width = 97;
            // 
            // columnHeaderStatus
            // 
            this.columnHeaderStatus.Text = "Status";
            this.columnHeaderStatus.Width = 49;
            // 
            // columnHeaderVersion
            // 
            this.columnHeaderVersion.Text = "Version";
            this.columnHeaderVersion.Width = 66;
            // 
            // columnHeaderDeployedBy
            // 
            this.columnHeaderDeployedBy.Text = "Running As";
            this.columnHeaderDeployedBy.Width = 100;
            // 
            // columnHeaderServerName
            // 
            this.columnHeaderServerName.Text = "Deployed By";
            this.columnHeaderServerName.Width = 81;
            // 
            // columnHeaderDeployedOn
            // 
            this.columnHeaderDeployedOn.Text = "Deployed On";
            this.columnHeaderDeployedOn.Width = 118;
            // 
            // columnHeaderPort
            // 
            this.columnHeaderPort.Text = "Listening Port";
            this.columnHeaderPort.Width = 78;
            // 
            // columnHeaderPlatform
            // 
            this.columnHeaderPlatform.Text = "Platform";
            this.columnHeaderPlatform.Width = 80;
            // 
            // columnHeaderSaveLoc
            // 
            this.columnHeaderSaveLoc.Text = "Application Snapshot Save Location";
            this.columnHeaderSaveLoc.Width = 160;
            // 
            // splitter1
            // 
            this.splitter1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.splitter1.Dock = System.Windows.Forms.DockStyle.Top;
            this.splitter1.Location = new System.Drawing.Point(0, 0);
            this.splitter1.MinExtra = 0;
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(824, 3);
            this.splitter1.TabIndex = 1;
            this.splitter1.TabStop = false;
            // 
            // panelBottom
            // 
            this.panelBottom.Controls.Add(this.panel2);
            this.panelBottom.Controls.Add(this.listViewActionList);
            this.panelBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelBottom.Location = new System.Drawing.Point(0, 294);
            this.panelBottom.Name = "panelBottom";
            this.panelBottom.Size = new System.Drawing.Size(824, 272);
            this.panelBottom.TabIndex = 2;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.buttonRemoveAction);
            this.panel2.Controls.Add(this.buttonCommit);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(824, 40);
            this.panel2.TabIndex = 1;
            // 
            // buttonRemoveAction
            // 
            this.buttonRemoveAction.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonRemoveAction.Image = ((System.Drawing.Image)(resources.GetObject("buttonRemoveAction.Image")));
            this.buttonRemoveAction.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.buttonRemoveAction.Location = new System.Drawing.Point(144, 8);
            this.buttonRemoveAction.Name = "buttonRemoveAction";
            this.buttonRemoveAction.Size = new System.Drawing.Size(120, 23);
            this.buttonRemoveAction.TabIndex = 1;
            this.buttonRemoveAction.Text = "Remove Action";
            this.buttonRemoveAction.Click += new System.EventHandler(this.buttonRemoveAction_Click);
            // 
            // buttonCommit
            // 
            this.buttonCommit.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonCommit.Image = ((System.Drawing.Image)(resources.GetObject("buttonCommit.Image")));
            this.buttonCommit.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.buttonCommit.Location = new System.Drawing.Point(8, 8);
            this.buttonCommit.Name = "buttonCommit";
            this.buttonCommit.Size = new System.Drawing.Size(128, 23);
            this.buttonCommit.TabIndex = 0;
            this.buttonCommit.Text = "Commit Changes";
            this.buttonCommit.Click += new System.EventHandler(this.buttonCommit_Click);
            // 
            // listViewActionList
            // 
            this.listViewActionList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderAction,
            this.columnHeaderTarget,
            this.columnHeaderParam});
            this.listViewActionList.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.listViewActionList.FullRowSelect = true;
            this.listViewActionList.HideSelection = false;
            this.listViewActionList.Location = new System.Drawing.Point(0, 40);
            this.listViewActionList.Name = "listViewActionList";
            this.listViewActionList.Size = new System.Drawing.Size(824, 232);
            this.listViewActionList.TabIndex = 0;
            this.listViewActionList.View = System.Windows.Forms.View.Details;
            this.listViewActionList.Click += new System.EventHandler(this.listViewActionList_Click);
            this.listViewActionList.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listViewActionList_ColumnClick);
            this.listViewActionList.SelectedIndexChanged += new System.EventHandler(this.listViewActionList_SelectedIndexChanged);
            // 
            // columnHeaderAction
            // 
            this.columnHeaderAction.Text = "Action";
            this.columnHeaderAction.Width = 148;
            // 
            // columnHeaderTarget
            // 
            this.columnHeaderTarget.Text = "Target";
            this.columnHeaderTarget.Width = 491;
            // 
            // columnHeaderParam
            // 
            this.columnHeaderParam.Text = "Parameter";
            this.columnHeaderParam.Width = 181;
            // 
            // AgentMgmtForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(824, 566);
            this.Controls.Add(this.panelBottom);
            this.Controls.Add(this.splitter1);
            this.Controls.Add(this.panelTop);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(832, 600);
            this.Name = "AgentMgmtForm";
            this.ShowInTaskbar = false;
            this.Text = "Agent Management";
            this.Load += new System.EventHandler(this.AgentMgmtForm_Load);
            this.Activated += new System.EventHandler(this.AgentMgmtForm_Activate);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.AgentMgmtForm_KeyUp);
            this.panelTop.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panelBottom.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Disposing the components container also disposes the three image lists created with it.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }


		#region protected methods
		/////////////////////////////////////////////////////////////////////////////////
		protected void ShowDetailOf(TagItem item)
		{
			// Updates one row in place from item. The target row is found by matching TagItem.ID,
			// not by reference, so a fresh item from GetDetailOf can update the row built for it.
			try
			{
				TagItem targetItem;
				// Linear scan; stops at the first row whose ID matches.
				foreach (ListViewItem lvItem in listViewAgentList.Items)
				{
					targetItem = (TagItem)lvItem.Tag;
					// PopulateAgentList builds rows with only seven subitems, so they are padded
					// to the ten columns before any index above 6 is written.
					if (targetItem.ID == item.ID)
					{
						while (lvItem.SubItems.Count < 10) lvItem.SubItems.Add("");
						// The type text comes from the row's own tag, while every other column
						// comes from the passed item. This rewrite shifts columns:
						// PopulateAgentList put DeployedOn at index 5 and the port at 6, and here
						// index 5 becomes ServerName, 6 DeployedOn and 7 the port.
						lvItem.SubItems[1].Text = AgentTypeToString(targetItem.Type);
						lvItem.SubItems[2].Text = item.Status;
						lvItem.SubItems[3].Text = item.Version;
						lvItem.SubItems[4].Text = item.DeployedBy;
						lvItem.SubItems[5].Text = item.ServerName;
						lvItem.SubItems[6].Text = item.DeployedOn;
						lvItem.SubItems[7].Text = item.ListeningPort.ToString();
						lvItem.SubItems[8].Text = PlatformTypeToString(item.PlatformType);
						lvItem.SubItems[9].Text = item.AppSnapSaveLocation;
						break;
					}
				}
			}
			catch (Exception e)
			{
				// item.Name comes from the basic properties, so it is available even when the
				// failure happened before any detail was read.
				System.Windows.Forms.MessageBox.Show(string.Format("Error showing details for {0}: {1}", item.Name, e.Message), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/////////////////////////////////////////////////////////////////////////////////
		protected void RefreshAllDetails()
		{
			// Rewrites all ten columns of every row from the TagItem already stored in it; unlike
			// GetDetailOf it makes no remote call.
			try
			{
				TagItem targetItem;
				foreach (ListViewItem lvItem in listViewAgentList.Items)
				{
					targetItem = (TagItem)lvItem.Tag;
					while (lvItem.SubItems.Count < 10) lvItem.SubItems.Add("");
					lvItem.SubItems[1].Text = AgentTypeToString(targetItem.Type);
					lvItem.SubItems[2].Text = targetItem.Status;
					lvItem.SubItems[3].Text = targetItem.Version;
					lvItem.SubItems[4].Text = targetItem.DeployedBy;
					lvItem.SubItems[5].Text = targetItem.ServerName;
					lvItem.SubItems[6].Text = targetItem.DeployedOn;
					lvItem.SubItems[7].Text = targetItem.ListeningPort.ToString();
					lvItem.SubItems[8].Text = PlatformTypeToString(targetItem.PlatformType);
					lvItem.SubItems[9].Text = targetItem.AppSnapSaveLocation;
				}
			}
			catch (Exception e)
			{
				System.Windows.Forms.MessageBox.Show(string.Format("Error refreshing all details: {0}", e.Message), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/////////////////////////////////////////////////////////////////////////////////
		protected TagItem GetDetailOf(TagItem item)
		{
			// Runs on a thread-pool thread started by RefreshDetail. It refreshes the server-side
			// copy of the agent, reads its properties into the same TagItem instance that the row
			// holds, and returns that instance for PopulateDetail. On failure the item comes back
			// with whatever fields were set before the exception.
			try
			{
				// Refreshing first makes the following reads return current values instead of the
				// client's cached object.
				m_RemotingClient.RefreshObject(item.Uri);
				// The cast assumes the URI names an agent object; any other object type throws
				// InvalidCastException, reported by the generic handler below.
				IAgentObject iAgent = (IAgentObject)m_RemotingClient.GetObject(item.Uri);
				item.Status = AgentStatusToString(iAgent.Status);
				item.StatusCode = iAgent.Status;
				item.Version = iAgent.Version;
				item.Username = iAgent.Username;
				// The password is never read from the agent, so every item ends up with an empty
				// password here.
				item.Password = "";
				// The Running As column (index 4) shows the agent's account name through
				// DeployedBy.
				item.DeployedBy = item.Username;
				item.ListeningPort = iAgent.ListenPort;
				item.ServerName = iAgent.ServerName;
				item.Brand = iAgent.Brand;
				item.LastEventRecordId = iAgent.EventRecordId;
				item.Guid = iAgent.AgentGuid;
				item.AppSnapSaveLocation = iAgent.AppSnapSaveLocation;
				// Install time is converted to local time once, for both the sortable DateTime and
				// the text; for example a UTC value of 14:00 in a UTC+2 zone is shown as 16:00:00
				// in the culture's long time format.
				DateTime appTime = iAgent.DateInstalled.ToLocalTime();
				item.DeployedOnDateTime = iAgent.DateInstalled.ToLocalTime();
                item.DeployedOn = String.Format("{0} {1}", appTime.ToShortDateString(), appTime.ToLongTimeString());
				// The health-check time is formatted as returned, without ToLocalTime.
				appTime = iAgent.HealthCheck;
                item.LastHealthCheckTime = String.Format("{0} {1}", appTime.ToShortDateString(), appTime.ToLongTimeString());
			}
			catch (AgentManagementException ex)
			{
				// At least try to format the hr
				System.Windows.Forms.MessageBox.Show(string.Format("Error retrieve information for {0}: {1}", ex.ServerName, FormatAllaTorMessageFunction(ex.HRESULT, "")), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			catch (Exception e)
			{
				System.Windows.Forms.MessageBox.Show(string.Format("Error populating details for {0}: {1}", item.Name, e.Message), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			// The item is returned even after an error, so the callback still repaints the row
			// with whatever was gathered.
			return item;
		}

		/////////////////////////////////////////////////////////////////////////////////
		protected void PopulateDetail(TagItem item)
		{
			// Runs on the UI thread through Invoke from GetDetailCallback. It stores the returned
			// item in the row whose ID matches and repaints that row through ShowDetailOf.
			try
			{
				int idx = 0;
				TagItem targetItem;
				foreach (ListViewItem lvItem in listViewAgentList.Items)
				{
					targetItem = (TagItem)lvItem.Tag;
					if (targetItem.ID == item.ID)
					{
						// idx tracks the position because the foreach variable cannot be used to
						// replace the row's Tag by index.
						listViewAgentList.Items[idx].Tag = item;
						// Reads the tag back from the row just updated, so ShowDetailOf matches
						// the same row by ID.
						ShowDetailOf((TagItem)listViewAgentList.Items[idx].Tag);
						break;
					}
					idx++;
				}
			}
			catch (Exception e)
			{
				System.Windows.Forms.MessageBox.Show(string.Format("Error populating details for {0}: {1}", item.Name, e.Message), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/////////////////////////////////////////////////////////////////////////////////
		protected BaseObjectBasicProperties[] GetBaseObjectChildrenBasicProp(renvaTix.Server.DataCollector.IBaseObject iObject, Type type, bool bForceRefresh)
		{
			
			// With bForceRefresh the parent object is refreshed first so its child list reflects
			// the server's current state. A null iObject throws here, which the callers' catch
			// blocks report.
			if (bForceRefresh)
			{
				m_RemotingClient.RefreshObject(iObject.Id);
			}
			
			// Add the filter for the requested type
			BaseObjectFilter filter = new BaseObjectFilter();
			// The filter keeps only children of the requested type; other children of the same
			// parent are not returned.
			filter.AddTypeConstraint(type, ConstraintTypes.Include);
			// Only basic properties (name and identifier) come back; callers call GetObject on an
			// identifier when they need the full object.
			return iObject.GetBasicPropertiesOfChildren(filter);
		}

		/////////////////////////////////////////////////////////////////////////////////
		protected renvaTix.Server.DataCollector.IBaseObject GetBaseObjectChildrenOf(renvaTix.Server.DataCollector.IBaseObject iObject, Type type, bool bForceRefresh)
		{
			// Returns the first child of the requested type, or null when the parent is null or
			// has no such child. Used for the single-instance levels of the tree walk in
			// GetAgentsObjectRef.
			renvaTix.Server.DataCollector.IBaseObject childObject = null;
			
			if (iObject != null)
			{
				BaseObjectBasicProperties []childBasicProps = null;
				childBasicProps = GetBaseObjectChildrenBasicProp(iObject, type, bForceRefresh);

				// Any further children of the same type are ignored.
				if (childBasicProps.Length > 0)
				{
					// Only this call fetches a full remote object; the listing above only returned
					// properties.
					childObject = m_RemotingClient.GetObject(childBasicProps[0].ID);
				}
			}

			return childObject;
		}

		/////////////////////////////////////////////////////////////////////////////////
		protected renvaTix.Server.DataCollector.IBaseObject GetBaseObjectChildrenOf(renvaTix.Server.DataCollector.IBaseObject iObject, renvaTix.Server.DataCollector.Uri uri, Type type, bool bForceRefresh)
		{
			// Returns the child whose identifier matches uri, or null. The match compares the URI
			// strings exactly, so case matters here, unlike the lower-cased lookups in the
			// dictionaries and GetAgentListViewItemByUri.
			renvaTix.Server.DataCollector.IBaseObject childObject = null;
			
			if (iObject != null)
			{
				BaseObjectBasicProperties []childBasicProps = null;
				childBasicProps = GetBaseObjectChildrenBasicProp(iObject, type, bForceRefresh);
				
				if (childBasicProps.Length > 0)
				{
					for (int i = 0; i < childBasicProps.Length; i++)
					{
						// Each candidate's identifier is converted to text on every iteration; the
						// first exact match wins.
						if (childBasicProps[i].ID.ToString() == uri.ToString())
						{
							childObject = m_RemotingClient.GetObject(childBasicProps[i].ID);
							break;
						}
					}
				}
			}

			return childObject;
		}

		/////////////////////////////////////////////////////////////////////////////////
		protected renvaTix.Server.DataCollector.IBaseObject GetAgentsObjectRef(bool bForceRefresh)
		{
			// First we get the root object.  A null Uri gives the server's
			// root object (SxRootObject).
			renvaTix.Server.DataCollector.IBaseObject iObject = null;
			// GetObject(null) returns the server's root object; every later step descends from it.
			renvaTix.Server.DataCollector.IBaseObject iRoot = m_RemotingClient.GetObject(null);
			
			// Just get out here if we couldn't get the root.
			if (iRoot == null)
				return iObject;
				
			// Now we can get children of the root that are of type IServerObject
			renvaTix.Server.DataCollector.IBaseObject iServer = GetBaseObjectChildrenOf(iRoot, typeof(RemotingTypes.IServerObject), bForceRefresh);
			
			// Just get out here if we couldn't get the Server.
			if (iServer == null)
				return iObject;

			// Now we can get children of IServerObject that are of type IInfrastructureObject
			renvaTix.Server.DataCollector.IBaseObject iInfra = GetBaseObjectChildrenOf(iServer, typeof(RemotingTypes.IInfrastructureObject), bForceRefresh);
			
			// Just get out here if we couldn't get the Infrastructure.
			if (iInfra == null)
				return iObject;
				
			// Now we can get children of IInfrastructureObject that are of type IAgentsObject
			iObject = GetBaseObjectChildrenOf(iInfra, typeof(RemotingTypes.IAgentsObject), bForceRefresh);
			
			// Null when any level of the root, server, infrastructure, agents chain is missing.
			// With bForceRefresh each parent along the way is refreshed before its children are
			// listed.
			return iObject;
		}
		
		/////////////////////////////////////////////////////////////////////////////////
		protected TagItem[] RefreshAgentList()
		{
			// Runs on a worker started by AsyncRefreshAgentList. It lists every agent object under
			// the agents node and builds one TagItem per agent, classified by type and role. It
			// returns null when nothing was found or an error was reported, and PopulateAgentList
			// ignores null, so the rows already on screen stay as they were.
			TagItem[] itemArray = null;
			
			try
			{
				// Forced refresh so newly deployed or purged agents show up; a null result makes
				// the next call throw, reported by the generic handler.
				renvaTix.Server.DataCollector.IBaseObject iObject = GetAgentsObjectRef(true);
				
				BaseObjectBasicProperties []childBasicProps = null;
				// Refreshes the agents node again and lists only children of the agent type.
				childBasicProps = GetBaseObjectChildrenBasicProp(iObject, typeof(RemotingTypes.IAgentObject), true);

				// Zero agents leaves itemArray null.
				if (childBasicProps.Length > 0)
				{
					// Create our TagItems array from the list of BaseObjectBasicProperties.
					itemArray = new TagItem[childBasicProps.Length];

					int cnt = 0;
					renvaTix.Server.DataCollector.IBaseObject childObject;
					IAgentObject iAgent;
					RemotingTypes.Enums.AgentType agentType;
					AgentRole agentRole;
					PlatformType platformType;
					// cnt only advances for children that could be fetched, so IDs stay
					// consecutive over the agents actually returned.
					foreach (BaseObjectBasicProperties childBasicProp in childBasicProps)
					{
						// Fetches the full object so its type, role, platform and machine name can
						// be read.
						childObject = m_RemotingClient.GetObject(childBasicProp.ID);
						if (childObject != null)
						{
							// Refreshes the agent object before its properties are read below.
							m_RemotingClient.RefreshObject(childObject.Id);
							iAgent = (IAgentObject)childObject;

							// Get the type, role, and platform of the agent.
							agentType = iAgent.AgentType;
							// Role is a flag set; it only matters for Server-type agents below.
							agentRole = iAgent.Role;
							platformType = iAgent.Platform;

							// Determine the type of Agent we are creating.
							if (agentType == RemotingTypes.Enums.AgentType.Server)
							{
								// Determine if this is the server or a monitoring agent.
								if ( (AgentRole.Primary & agentRole) == AgentRole.Primary )
								{
									// A Server-type agent whose role has the Primary bit set is
									// the server itself, shown as "Server"; without the bit it is
									// a monitoring agent. For example, a role holding Primary
									// together with other bits still yields PrimaryServer.
									itemArray[cnt] = new TagItem(childBasicProp, AgentMgmtForm.AgentType.PrimaryServer, platformType);
								}
								else
								{
									itemArray[cnt] = new TagItem(childBasicProp, AgentMgmtForm.AgentType.MonitoringAgent, platformType);
								}
							}
							else if (agentType == RemotingTypes.Enums.AgentType.Replication)
							{
								itemArray[cnt] = new TagItem(childBasicProp, AgentMgmtForm.AgentType.ReplicationAgent, platformType);
							}
							else
							{
								itemArray[cnt] = new TagItem(childBasicProp, AgentMgmtForm.AgentType.Invalid, platformType);
							}
							// The position in this array becomes the ID that ShowDetailOf and
							// PopulateDetail match on.
							itemArray[cnt].ID = cnt;
							itemArray[cnt].MachineName = iAgent.MachineName;
							cnt++;
						}
					}
				}
			}
			catch (AgentManagementException ex)
			{
				System.Windows.Forms.MessageBox.Show(string.Format("Error refreshing agent list information: {0}", FormatAllaTorMessageFunction(ex.HRESULT, "")), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			catch (Exception e)
			{
				System.Windows.Forms.MessageBox.Show(string.Format("Error Refreshing agent list: {0}", e.Message), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			
			// Null on failure or when there are no agents; otherwise one item per fetched agent.
			return itemArray;
		}

		/////////////////////////////////////////////////////////////////////////////////
		protected void PopulateAgentList(TagItem[] itemList)
		{
			// Replaces the agent list rows with itemList and rebuilds m_CurrentAgentList. It is
			// reached from RefreshAgentListCallback, through Invoke or, when a health check is
			// chained, through BeginInvoke. Null or empty input leaves the rows untouched; in
			// every case the finally block clears the busy cursor.
			try
			{
				if (itemList != null)
				{
					if (itemList.Length > 0)
					{
						// Rows are built in an array and added in one call below, so the list is
						// never seen half-filled.
						ListViewItem[] itemArr = new ListViewItem[itemList.Length];
						int cnt = 0;
						// Cleared before rebuilding so that Deploy conflict checks only see agents
						// from this refresh.
						m_CurrentAgentList.Clear();
						foreach (TagItem item in itemList)
						{
							// Add each into the array retrieving their types.
							string[] itemStrArr = new string[7];
							// Only seven columns are filled now; status, version and the rest are
							// placeholders until details arrive and ShowDetailOf pads the row to
							// ten.
							itemStrArr[0] = item.MachineName;
							itemStrArr[1] = AgentTypeToString(item.Type);
							itemStrArr[2] = item.Status;
							itemStrArr[3] = item.Version;
							itemStrArr[4] = item.DeployedBy;
							itemStrArr[5] = item.DeployedOn;
							itemStrArr[6] = item.ListeningPort.ToString();
							// The icon comes from the agent's object type name; agent URIs map to
							// index 4, the machine icon.
							itemArr[cnt] = new ListViewItem(itemStrArr, GetImageIndex(item.Uri));
							itemArr[cnt].Tag = item;
							
							// Create the URI here so it is correct.
							renvaTix.Server.DataCollector.Uri uri = new renvaTix.Server.DataCollector.Uri("dfsSharp.Server.DataCollector.AgentObject", RemotingTypes.UriHelpers.CreateAgentUriInstanceData(AgentTypeToRemotingAgentType(item.Type), item.MachineName));

							// The key is the lower-cased URI rebuilt from the row's type and
							// machine name, the same form CheckAgainstInstructionList looks up.
							// StringDictionary.Add throws on a duplicate key, so two agents
							// producing the same URI abort the whole population into the catch
							// below.
							string sURI = uri.ToString().ToLower();
							// The value keeps the original casing; only the key is used for
							// lookups.
							m_CurrentAgentList.Add(sURI, uri.ToString());
							
							// Since removing it who knows how long until it is refreshed, we'll refresh one for one
							// as they are reloaded.
							RefreshObject(item);
							
							cnt++;
						}
						
						// Add it to the list.
						listViewAgentList.BeginUpdate();
						// Clearing and adding inside BeginUpdate/EndUpdate repaints the list once
						// instead of once per row.
						listViewAgentList.Items.Clear();
						listViewAgentList.Items.AddRange(itemArr);
						listViewAgentList.EndUpdate();
						
						// Refresh the buttons
						RefreshAgentListButtons();
					}
				}
			}
			catch (Exception e)
			{
				// Any failure, including a null entry in itemList, leaves the list as it was
				// before the clear or partly rebuilt and reports the message.
				System.Windows.Forms.MessageBox.Show(string.Format("Error populating agent list: {0}", e.Message), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			finally
			{
				// Undoes the busy state that AsyncRefreshAgentList set before the worker
				// started, whatever the list held.
				SetUIComponentsCursor(false);
			}
		}

		/////////////////////////////////////////////////////////////////////////////////
		protected ListViewItem ExecuteInstruction(Instruction item, ListViewItem lvItem)
		{
			// Process the cursor for the instruction as being started.
			ProcessActionListCursor(false);

			// Execute the instruction here.
			try
			{
				// Runs on its own worker from AsyncExecuteInstruction. The call above raises the
				// in-flight count before anything else, and the matching call at the end lowers it
				// even after an error, because every exception is caught inside. The agents node
				// is fetched without a refresh to save round trips.
				renvaTix.Server.DataCollector.IBaseObject iObject = GetAgentsObjectRef(false);
				if (iObject != null)
				{
					if (item != null)
					{
						// Converts each target string into a Uri and collects a comma list of
						// machine names, for example "hostA, hostB", used in the error messages.
						Uri[] uris = new Uri[item.Targets.Length];
						int cnt = 0;
						string sTargets = "";
						// A null Targets array (empty at construction) throws here and is reported
						// by the outer handler.
						foreach (string target in item.Targets)
						{
							uris[cnt] = new Uri(target);
							sTargets = AddMachineNameFromUri(sTargets, target, false);
							cnt++;
						}

						// Each case reports its own failures, so one failing action does not stop
						// the instruction's remaining cleanup.
						switch (item.Type)
						{
							case InstructionType.Invalid:
								break;
							case InstructionType.Deploy:
								// Deploy is skipped entirely when no parameters were supplied. The
								// port text at index 2 is converted here, so non-numeric text
								// raises FormatException, reported by the generic handler.
								if ( (item.Parameter != null) && (item.Parameter.Length > 0) )
								{
									// This instruction needs three parameters.
									// These come in on a String[3] with username at 0, password at 1,
									// and listening port at 2.
									try
									{
										((IAgentsObject)iObject).AgentInstall(item.Parameter[0], item.Parameter[1], Convert.ToInt32(item.Parameter[2]), uris);
										// A successful install is followed by a full list refresh
										// so the new agents appear.
										AsyncRefreshAgentList();
									}
									catch (AgentManagementException ex)
									{
										System.Windows.Forms.MessageBox.Show(string.Format("Error deploying agent to {0}: {1}", ex.ServerName, FormatAllaTorMessageFunction(ex.HRESULT, "")), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
									}
									catch (Exception e)
									{
										System.Windows.Forms.MessageBox.Show(string.Format("Error deploying agent to {0}: {1}", sTargets, e.Message), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
									}
								}
								break;
							case InstructionType.Upgrade:
								// Upgrade uses no credentials and port 0, and is sent for all
								// targets in one call.
								try
								{
									((IAgentsObject)iObject).AgentUpgrade(null, null, 0, uris);
									AsyncRefreshAgentList();
								}
								catch (AgentManagementException ex)
								{
									System.Windows.Forms.MessageBox.Show(string.Format("Error upgrading agent to {0}: {1}", ex.ServerName, FormatAllaTorMessageFunction(ex.HRESULT, "")), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
								}
								catch (Exception e)
								{
									System.Windows.Forms.MessageBox.Show(string.Format("Error upgrading agent on {0}: {1}", sTargets, e.Message), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
								}
								break;
							case InstructionType.Uninstall:
								// This instruction may need two parameters.
								// These come in on a String[2] with username at 0 and password at 1.
								try
								{
									// Credentials are passed only when both were supplied;
									// otherwise null asks the server to use the existing ones.
									if ( (item.Parameter != null) && (item.Parameter.Length > 1) )
									{
										((IAgentsObject)iObject).AgentUninstall(item.Parameter[0], item.Parameter[1], 0, uris);
									}
									else
									{
										((IAgentsObject)iObject).AgentUninstall(null, null, 0, uris);
									}
									AsyncRefreshAgentList();
								}
								catch (AgentManagementException ex)
								{
									System.Windows.Forms.MessageBox.Show(string.Format("Error uninstalling agent to {0}: {1}", ex.ServerName, FormatAllaTorMessageFunction(ex.HRESULT, "")), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
								}
								catch (Exception e)
								{
									System.Windows.Forms.MessageBox.Show(string.Format("Error uninstalling agent on {0}: {1}", sTargets, e.Message), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
								}
								break;
							case InstructionType.Purge:
								try
								{
									// Purge is one call per agent; because the try encloses the
									// loop, the first failure skips the remaining targets.
									foreach (Uri uri in uris)
									{
										((IAgentsObject)iObject).PurgeAgent(uri);
									}
									AsyncRefreshAgentList();
								}
								catch (AgentManagementException ex)
								{
									System.Windows.Forms.MessageBox.Show(string.Format("Error purging agent to {0}: {1}", ex.ServerName, FormatAllaTorMessageFunction(ex.HRESULT, "")), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
								}
								catch (Exception e)
								{
									System.Windows.Forms.MessageBox.Show(string.Format("Error purging agent on {0}: {1}", sTargets, e.Message), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
								}
								break;
							// Each target is looked up among the agents node's children with a
							// forced refresh; a target that no longer exists is skipped without a
							// message.
							case InstructionType.SetCredentials:
								// This instruction needs two parameters.
								// These come in on a String[2] with username at 0, password at 1.
								foreach (Uri uri in uris)
								{
									// First getting the bindable.
									renvaTix.Server.DataCollector.IBaseObject childObject = GetBaseObjectChildrenOf(iObject, uri, typeof(RemotingTypes.IAgentObject), true);
									// Null when the URI text does not exactly match a current
									// child's identifier.
									if (childObject != null)
									{
										IAgentObject iAgent = (IAgentObject)childObject;
										if (iAgent != null)
										{
											try
											{
												BaseProperty[] baseProperties;
												// All properties are read so the updates can reuse
												// each property's group name and writable flag.
												baseProperties = iAgent.GetProperties(null);
												BaseProperty[] propUpdates;
												// Slot 0 holds the username update and slot 1 the
												// password update, filled only when the agent
												// exposes properties with those names.
												propUpdates = new BaseProperty[2];
												// The loop does not stop early because both
												// properties have to be found.
												foreach (BaseProperty prop in baseProperties)
												{
													if (prop.PropertyName == "Username")
													{
														propUpdates[0] = new BaseProperty();
														propUpdates[0].GroupName = prop.GroupName;
														propUpdates[0].PropertyName = prop.PropertyName;
														propUpdates[0].Value = item.Parameter[0];
														propUpdates[0].Writable = prop.Writable;
													}
													if (prop.PropertyName == "Password")
													{
														propUpdates[1] = new BaseProperty();
														propUpdates[1].GroupName = prop.GroupName;
														propUpdates[1].PropertyName = prop.PropertyName;
														propUpdates[1].Value = item.Parameter[1];
														propUpdates[1].Writable = prop.Writable;
													}
												}
												// Nothing is sent unless both properties exist, so
												// the username and password are always changed
												// together.
												if (( propUpdates[0] != null ) && ( propUpdates[1] != null ))
												{
													// Set the user name and password
													iAgent.SetProperties(propUpdates);

													// Refresh the details of the agent.
													AgentMgmtForm.TagItem targetItem = GetAgentTagItemByUri(uri);
													// Repaints the row with fresh details;
													// GetAgentTagItemByUri returns null when no row
													// matches, and RefreshObject ignores null.
													RefreshObject(targetItem);
												}
											}
											catch (AgentManagementException ex)
											{
												System.Windows.Forms.MessageBox.Show(string.Format("Error setting credentials for agent on {0}: {1}", ex.ServerName, FormatAllaTorMessageFunction(ex.HRESULT, "")), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
											}
											catch (Exception e)
											{
												System.Windows.Forms.MessageBox.Show(string.Format("Error setting credentials for agent on {0}: {1}", RemotingTypes.UriHelpers.GetMachineNameFromAgentUri(uri), e.Message), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
											}
										}
									}
								}
								break;
							// The port arrives as text in Parameter[0] and is converted to an
							// integer below.
							case InstructionType.SetListeningPort:
								// This instruction needs one parameter.
								// This comes in on a String with the listening port at parameter.
								foreach (Uri uri in uris)
								{
									// First getting the bindable.
									renvaTix.Server.DataCollector.IBaseObject childObject = GetBaseObjectChildrenOf(iObject, uri, typeof(RemotingTypes.IAgentObject), true);
									if (childObject != null)
									{
										IAgentObject iAgent = (IAgentObject)childObject;
										if (iAgent != null)
										{
											try
											{
												BaseProperty[] baseProperties;
												baseProperties = iAgent.GetProperties(null);
												BaseProperty[] propUpdates;
												// A single update slot for the listening port.
												propUpdates = new BaseProperty[1];
												foreach (BaseProperty prop in baseProperties)
												{
													if (prop.PropertyName == "ListenPort")
													{
														propUpdates[0] = new BaseProperty();
														propUpdates[0].GroupName = prop.GroupName;
														propUpdates[0].PropertyName = prop.PropertyName;
														// Non-numeric port text throws FormatException here,
														// reported per agent by the generic handler.
														propUpdates[0].Value = Convert.ToInt32(item.Parameter[0]);
														propUpdates[0].Writable = prop.Writable;
														// The property name is unique, so the search stops
														// at the first match.
														break;
													}
												}
												// An agent without a ListenPort property receives no
												// update.
												if ( propUpdates[0] != null )
												{
													iAgent.SetProperties(propUpdates);

													// Refresh the details of the agent.
													RefreshObject(GetAgentTagItemByUri(uri));
												}
											}
											catch (AgentManagementException ex)
											{
												System.Windows.Forms.MessageBox.Show(string.Format("Error setting listening port for agent on {0}: {1}", ex.ServerName, FormatAllaTorMessageFunction(ex.HRESULT, "")), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
											}
											catch (Exception e)
											{
												System.Windows.Forms.MessageBox.Show(string.Format("Error setting listening port for agent on {0}: {1}", RemotingTypes.UriHelpers.GetMachineNameFromAgentUri(uri), e.Message), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
											}
										}
									}
								}
								break;
							// Same lookup and update pattern as the port, with the save location
							// path as the value.
							case InstructionType.SetAppSnapSaveLocation:
								// This instruction needs one parameter.
								// This comes in on a String with the save location at parameter.
								foreach (Uri uri in uris)
								{
									// First getting the bindable.
									renvaTix.Server.DataCollector.IBaseObject childObject = GetBaseObjectChildrenOf(iObject, uri, typeof(RemotingTypes.IAgentObject), true);
									if (childObject != null)
									{
										IAgentObject iAgent = (IAgentObject)childObject;
										if (iAgent != null)
										{
											try
											{
												BaseProperty[] baseProperties;
												baseProperties = iAgent.GetProperties(null);
												BaseProperty[] propUpdates;
												propUpdates = new BaseProperty[1];
												foreach (BaseProperty prop in baseProperties)
												{
													if (prop.PropertyName == "AppSnapSaveLocation")
													{
														propUpdates[0] = new BaseProperty();
														propUpdates[0].GroupName = prop.GroupName;
														propUpdates[0].PropertyName = prop.PropertyName;
														// The path is sent as typed; nothing here checks it.
														propUpdates[0].Value = item.Parameter[0];
														propUpdates[0].Writable = prop.Writable;
														break;
													}
												}
												if ( propUpdates[0] != null )
												{
													iAgent.SetProperties(propUpdates);

													// Refresh the details of the agent.
													RefreshObject(GetAgentTagItemByUri(uri));
												}
											}
											catch (AgentManagementException ex)
											{
												System.Windows.Forms.MessageBox.Show(string.Format("Error setting application snapshot save location for agent on {0}: {1}", ex.ServerName, FormatAllaTorMessageFunction(ex.HRESULT, "")), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
											}
											catch (Exception e)
											{
												System.Windows.Forms.MessageBox.Show(string.Format("Error setting application snapshot save location for agent on {0}: {1}", RemotingTypes.UriHelpers.GetMachineNameFromAgentUri(uri), e.Message), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
											}
										}
									}
								}
								break;
                            // Agent-control actions take no parameters and act on each agent
                            // separately, so one failure does not stop the others.
                            case InstructionType.StartAgent:
								// These instructions don't need any parameters.
								foreach (Uri uri in uris)
								{
									// First getting the bindable.
									renvaTix.Server.DataCollector.IBaseObject childObject = GetBaseObjectChildrenOf(iObject, uri, typeof(RemotingTypes.IAgentObject), true);
									if (childObject != null)
									{
										IAgentObject iAgent = (IAgentObject)childObject;
										if (iAgent != null)
										{
											try
											{
												// A failure shows one of two messages, and the row
												// is refreshed afterwards in either case.
												iAgent.Start();
											}
											catch (AgentManagementException ex)
											{
												System.Windows.Forms.MessageBox.Show(string.Format("Error starting agent on {0}: {1}", ex.ServerName, FormatAllaTorMessageFunction(ex.HRESULT, "")), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
											}
											catch (Exception)
											{
												System.Windows.Forms.MessageBox.Show(string.Format("Unable to start agent on {0}.", AddMachineNameFromUri("", uri.ToString(), false)), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
											}

											// Do the refresh regardless of whether it succeeded (in case the
											// last attempt didn't go well and a re-try would), or failed (so
											// that the latest status gets updated).
											RefreshObject(GetAgentTagItemByUri(uri));
										}
									}
								}
                                break;
                            // Stop uses Shutdown on the agent object.
                            case InstructionType.StopAgent:
								// These instructions don't need any parameters.
								foreach (Uri uri in uris)
								{
									// First getting the bindable.
									renvaTix.Server.DataCollector.IBaseObject childObject = GetBaseObjectChildrenOf(iObject, uri, typeof(RemotingTypes.IAgentObject), true);
									if (childObject != null)
									{
										IAgentObject iAgent = (IAgentObject)childObject;
										if (iAgent != null)
										{
											try
											{
												// Stop and the second half of Restart rely on
												// Shutdown and Start being separate remote calls.
												iAgent.Shutdown();
											}
											catch (AgentManagementException ex)
											{
												System.Windows.Forms.MessageBox.Show(string.Format("Error stopping agent on {0}: {1}", ex.ServerName, FormatAllaTorMessageFunction(ex.HRESULT, "")), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
											}
											catch (Exception)
											{
												System.Windows.Forms.MessageBox.Show(string.Format("Unable to stop agent on {0}.", AddMachineNameFromUri("", uri.ToString(), false)), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
											}

											// Do the refresh regardless of whether it succeeded (in case the
											// last attempt didn't go well and a re-try would), or failed (so
											// that the latest status gets updated).
											RefreshObject(GetAgentTagItemByUri(uri));
										}
									}
								}
                                break;
                            // Restart is Shutdown followed by Start on the same agent object.
                            case InstructionType.RestartAgent:
								// These instructions don't need any parameters.
								foreach (Uri uri in uris)
								{
									// First getting the bindable.
									renvaTix.Server.DataCollector.IBaseObject childObject = GetBaseObjectChildrenOf(iObject, uri, typeof(RemotingTypes.IAgentObject), true);
									if (childObject != null)
									{
										IAgentObject iAgent = (IAgentObject)childObject;
										if (iAgent != null)
										{
											try
											{
												// The start below runs even if this shutdown failed,
												// so one restart can show two error boxes.
												iAgent.Shutdown();
											}
											catch (AgentManagementException ex)
											{
												System.Windows.Forms.MessageBox.Show(string.Format("Error restarting agent on {0}: {1}", ex.ServerName, FormatAllaTorMessageFunction(ex.HRESULT, "")), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
											}
											catch (Exception)
											{
												System.Windows.Forms.MessageBox.Show(string.Format("Unable to restart agent on {0}.", AddMachineNameFromUri("", uri.ToString(), false)), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
											}

											try
											{
												// Start is attempted regardless of the shutdown
												// outcome.
												iAgent.Start();
											}
											catch (AgentManagementException ex)
											{
												System.Windows.Forms.MessageBox.Show(string.Format("Error restarting agent on {0}: {1}", ex.ServerName, FormatAllaTorMessageFunction(ex.HRESULT, "")), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
											}
											catch (Exception)
											{
												System.Windows.Forms.MessageBox.Show(string.Format("Unable to restart agent on {0}.", AddMachineNameFromUri("", uri.ToString(), false)), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
											}
											
											// Do the refresh regardless of whether it succeeded (in case the
											// last attempt didn't go well and a re-try would), or failed (so
											// that the latest status gets updated).
											RefreshObject(GetAgentTagItemByUri(uri));
										}
									}
								}
                                break;
                            // Pause maps to the agent's CtrlPause call.
                            case InstructionType.PauseAgent:
								// These instructions don't need any parameters.
								foreach (Uri uri in uris)
								{
									// First getting the bindable.
									renvaTix.Server.DataCollector.IBaseObject childObject = GetBaseObjectChildrenOf(iObject, uri, typeof(RemotingTypes.IAgentObject), true);
									if (childObject != null)
									{
										IAgentObject iAgent = (IAgentObject)childObject;
										if (iAgent != null)
										{
											try
											{
												// On failure the row is still refreshed below so its
												// status shows the agent's actual state.
												iAgent.CtrlPause();
											}
											catch (AgentManagementException ex)
											{
												System.Windows.Forms.MessageBox.Show(string.Format("Error pausing agent on {0}: {1}", ex.ServerName, FormatAllaTorMessageFunction(ex.HRESULT, "")), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
											}
											catch (Exception)
											{
												System.Windows.Forms.MessageBox.Show(string.Format("Unable to pause agent on {0}.", AddMachineNameFromUri("", uri.ToString(), false)), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
											}

											// Do the refresh regardless of whether it succeeded (in case the
											// last attempt didn't go well and a re-try would), or failed (so
											// that the latest status gets updated).
											RefreshObject(GetAgentTagItemByUri(uri));
										}
									}
								}
                                break;
                            // Resume maps to the agent's CtrlResume call.
                            case InstructionType.ResumeAgent:
								// These instructions don't need any parameters.
								foreach (Uri uri in uris)
								{
									// First getting the bindable.
									renvaTix.Server.DataCollector.IBaseObject childObject = GetBaseObjectChildrenOf(iObject, uri, typeof(RemotingTypes.IAgentObject), true);
									if (childObject != null)
									{
										IAgentObject iAgent = (IAgentObject)childObject;
										if (iAgent != null)
										{
											try
											{
												// Same error and refresh handling as the other
												// control actions.
												iAgent.CtrlResume();
											}
											catch (AgentManagementException ex)
											{
												System.Windows.Forms.MessageBox.Show(string.Format("Error resuming agent on {0}: {1}", ex.ServerName, FormatAllaTorMessageFunction(ex.HRESULT, "")), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
											}
											catch (Exception)
											{
												System.Windows.Forms.MessageBox.Show(string.Format("Unable to resume agent on {0}.", AddMachineNameFromUri("", uri.ToString(), false)), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
											}

											// Do the refresh regardless of whether it succeeded (in case the
											// last attempt didn't go well and a re-try would), or failed (so
											// that the latest status gets updated).
											RefreshObject(GetAgentTagItemByUri(uri));
										}
									}
								}
                                break;
						}
					}
				}
			}
			catch (Exception e)
			{
				// Catches failures outside the per-action handlers, such as a missing agents node
				// or a null target list.
				System.Windows.Forms.MessageBox.Show(string.Format("Error executing instruction: {0}", e.Message), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}

			// Process the cursor for the instruction as being done.
			ProcessActionListCursor(true);
			
			// The row is handed back so ExecuteInstructionCallback can release the targets and
			// remove it.
			return lvItem;  // The item to be removed from the action list.
		}
		
		/////////////////////////////////////////////////////////////////////////////////
		protected Uri[] KickHealthCheck()
		{
			// Runs on a worker from AsyncKickHealthCheck. It asks the server to health-check every
			// agent under the agents node and returns the URIs it sent, or null when there were
			// none or an error was reported.
			Uri[] result = null;
			
			try
			{
				// Forced refresh so agents added since the last list refresh are included.
				renvaTix.Server.DataCollector.IBaseObject iObject = GetAgentsObjectRef(true);
				
				// Need to get the uris for all agents.
				BaseObjectBasicProperties []childBasicProps = GetBaseObjectChildrenBasicProp(iObject, typeof(RemotingTypes.IAgentObject), true);
				// With no agents the health check is not requested at all.
				if (childBasicProps.Length > 0)
				{
					IAgentsObject iAgent = (IAgentsObject)iObject;
					
					// Create our Uri array from the list of BaseObjectBasicProperties.
					result = new Uri[childBasicProps.Length];
					int cnt = 0;
					foreach (BaseObjectBasicProperties childBasicProp in childBasicProps)
					{
						// Each identifier is copied into a new Uri through its string form.
						result[cnt] = new Uri(childBasicProp.ID.ToString());
						cnt++;
					}
					
					// One remote call covers every agent.
					iAgent.AgentHealthCheck(result);
				}
			}
			catch (AgentManagementException ex)
			{
				System.Windows.Forms.MessageBox.Show(string.Format("Error Doing Healthcheck on Agents: {0}", FormatAllaTorMessageFunction(ex.HRESULT, "")), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			catch (Exception e)
			{
				System.Windows.Forms.MessageBox.Show(string.Format("Error kicking Healthcheck on Agents: {0}", e.Message), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			// KickHealthCheckCallback ignores this value; it only triggers a list refresh.
			return result;
		}
		
		/////////////////////////////////////////////////////////////////////////////////
		protected Uri[] KickAgentHealthCheck(Uri[] uri)
		{
			// Runs on a worker from AsyncKickAgentHealthCheck and health-checks only the given
			// agents. A missing agents node silently does nothing.
			try
			{
				renvaTix.Server.DataCollector.IBaseObject iObject = GetAgentsObjectRef(true);
				if (iObject != null)
				{
					((IAgentsObject)iObject).AgentHealthCheck(uri);
				}
			}
			catch (AgentManagementException ex)
			{
				System.Windows.Forms.MessageBox.Show(string.Format("Error Doing Healthcheck for Agents: {0}", FormatAllaTorMessageFunction(ex.HRESULT, "")), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			catch (Exception e)
			{
				System.Windows.Forms.MessageBox.Show(string.Format("Error kicking Healthcheck for Agents: {0}", e.Message), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			
			// Returns its input unchanged; the shared callback does not use it.
			return uri;
		}

		/////////////////////////////////////////////////////////////////////////////////
		protected void RefreshAgentListButtons()
		{
			// Buttons depend on the type.
			if (IsActionListBusy() == false)
			{
				// With a selection and no work in flight, each button's state comes from every
				// selected row. A flag set by any one row disables the button for the whole
				// selection; for example, a monitoring agent plus a replication agent on a non-NT
				// platform disables Upgrade, Uninstall, Set Credentials and Set Save Location
				// together.
				if (listViewAgentList.SelectedItems.Count > 0)
				{
					// Determine what the state is based on the selected items.
					bool bNotUpgrade = false;
					// Each flag marks a button to disable.
					bool bNotUninstall = false;
					bool bNotPurge = false;
					bool bNotSetCred = false;
					bool bNotSetSaveLoc = false;
					// Rows must carry a TagItem; a row without one throws on the Type access.
					foreach (ListViewItem item in listViewAgentList.SelectedItems)
					{
						TagItem tag = (TagItem)item.Tag;
						// The server row blocks upgrade, uninstall and purge but still allows
						// credentials, port and save location.
						if (tag.Type == AgentType.PrimaryServer)
						{
							bNotUpgrade = true;
							bNotUninstall = true;
							bNotPurge = true;
						}
						else if (tag.Type == AgentType.MonitoringAgent)
						{
							bNotUpgrade = true;
							bNotUninstall = true;
						}
						else if (tag.Type == AgentType.ReplicationAgent)
						{
							bNotSetSaveLoc = true;
							// Replication agents accept credentials only on the NT and RA platform
							// identifiers.
							if ( (tag.PlatformType != PlatformType.PlatformIdNT) &&
								 (tag.PlatformType != PlatformType.PlatformIdRA) )
							{
								bNotSetCred = true;
							}
						}
					}
					
					// Deploy and Set Listening Port stay enabled for any selection, since neither
					// depends on agent type.
					buttonDeploy.Enabled = true;
					buttonUpgrade.Enabled = !bNotUpgrade;
					buttonUninstall.Enabled = !bNotUninstall;
					buttonPurge.Enabled = !bNotPurge;
					buttonSetCred.Enabled = !bNotSetCred;
					buttonSetPort.Enabled = true;
					buttonSetSaveLoc.Enabled = !bNotSetSaveLoc;
				}
				else
				{
					if (IsActionListBusy())
					{
						buttonDeploy.Enabled = false;
					}
					else
					{
						buttonDeploy.Enabled = true;	// If no agents in the list, you can add. no other buttons make sense.
					}
					// Without a selection, only Deploy can apply.
					buttonUpgrade.Enabled = false;
					buttonUninstall.Enabled = false;
					buttonPurge.Enabled = false;
					buttonSetCred.Enabled = false;
					buttonSetPort.Enabled = false;
					buttonSetSaveLoc.Enabled = false;
	                
				}
			}
			else
			{
				// Disable all buttons (Deploy only stays enabled when not busy).
				if (IsActionListBusy())
				{
					buttonDeploy.Enabled = false;
				}
				else
				{
					buttonDeploy.Enabled = true;
				}
				buttonUpgrade.Enabled = false;
				buttonUninstall.Enabled = false;
				buttonPurge.Enabled = false;
				buttonSetCred.Enabled = false;
				buttonSetPort.Enabled = false;
				buttonSetSaveLoc.Enabled = false;
			}
		}
		
		/////////////////////////////////////////////////////////////////////////////////
		protected void RefreshActionListButtons()
		{
			// While instructions are executing, both action buttons are disabled.
			if (IsActionListBusy())
			{
				// Disable all buttons.
				buttonCommit.Enabled = false;
				buttonRemoveAction.Enabled = false;
			}
			else
			{
				// Commit needs at least one queued row; Remove Action needs at least one selected
				// row.
				buttonCommit.Enabled = (listViewActionList.Items.Count > 0) ? true : false;
				buttonRemoveAction.Enabled = (listViewActionList.SelectedItems.Count > 0) ? true : false;
			}
		}
		
		/////////////////////////////////////////////////////////////////////////////////
		protected int GetImageIndex(Uri uri)
		{
			// Maps an object type name to an index into the image lists. The numbers match the
			// order AgentMgmtForm_Load adds icons: 0 application, 1 entire network, 2 Windows
			// network, 3 domain, 4 machine, 5 share, 6 export, 7 directory, 8 group, 9 user, 10
			// DFS root, 11 DFS link. Unknown names get 0.
			int iImageIdx = 0;

			if (uri.TypeName.Equals("EntireNetworkObject"))
			{
				iImageIdx = 1;
			}
			else if (uri.TypeName.Equals("MicrosoftWindowsNetworkObject"))
			{
				iImageIdx = 2;
			}
			else if (uri.TypeName.Equals("WindowsDomainObject"))
			{
				iImageIdx = 3;
			}
			else if ((uri.TypeName.Equals("MachineObject")) ||
					 (uri.TypeName.Equals("AgentObject")) ||
					 (uri.TypeName.Equals("dfsSharp.Server.DataCollector.AgentObject")))
			{
				// All three agent and machine type names share the machine icon;
				// PopulateAgentList's agent rows land here.
				iImageIdx = 4;
			}
			else if (uri.TypeName.Equals("WindowsShareObject"))
			{
				iImageIdx = 5;
			}
			else if (uri.TypeName.Equals("NFSExportObject"))
			{
				iImageIdx = 6;
			}
			else if (uri.TypeName.Equals("DirectoryObject"))
			{
				iImageIdx = 7;
			}
			else if (uri.TypeName.Equals("FileObject"))
			{
				iImageIdx = 7;
			}
			else if (uri.TypeName.Equals("WindowsDomainGroupObject"))
			{
				iImageIdx = 8;
			}
			else if (uri.TypeName.Equals("WindowsDomainUserObject"))
			{
				iImageIdx = 9;
			}
			else if (uri.TypeName.Equals("WindowsLocalGroupObject"))
			{
				iImageIdx = 8;
			}
			else if (uri.TypeName.Equals("WindowsLocalUserObject"))
			{
				iImageIdx = 9;
			}
			else if (uri.TypeName.Equals("DFSRootObject"))
			{
				iImageIdx = 10;
			}
			else if (uri.TypeName.Equals("DFSLinkObject"))
			{
				iImageIdx = 11;
			}
			else if (uri.TypeName.Equals("DFSFolderObject"))
			{
				iImageIdx = 7;
			}
			else if (uri.TypeName.Equals("UserDefinedFolderObject"))
			{
				iImageIdx = 7;
			}
			else if (uri.TypeName.Equals("LogicalNamespaceObject"))
			{
				iImageIdx = 0;
			}
			else if (uri.TypeName.Equals("ReferencedResourcesObject"))
			{
				iImageIdx = 0;
			}
			// Names that match none of the branches fall through to the application icon at 0.
			return iImageIdx;
		}

		/////////////////////////////////////////////////////////////////////////////////
		protected string InstructionTypeToString(InstructionType type)
		{
			// Text for the Action column of the action list; AddInstructionToList appends the
			// agent type to Deploy.
			switch (type)
			{
				case InstructionType.Deploy:
					return "Deploy";
				case InstructionType.Upgrade:
					return "Upgrade";
				case InstructionType.Uninstall:
					return "Uninstall";
				case InstructionType.Purge:
					return "Purge";
				case InstructionType.SetCredentials:
					return "Set Credentials";
				case InstructionType.SetListeningPort:
					return "Set Listening Port";
				case InstructionType.SetAppSnapSaveLocation:
					return "Set Application Snapshot Save Location";
				case InstructionType.StartAgent:
					return "Start Agent";
				case InstructionType.StopAgent:
					return "Stop Agent";
				case InstructionType.RestartAgent:
					return "Restart Agent";
				case InstructionType.PauseAgent:
					return "Pause Agent";
				case InstructionType.ResumeAgent:
					return "Resume Agent";
				case InstructionType.Invalid:
				default:
					return "Invalid Instruction";
			}
		}
		
		/////////////////////////////////////////////////////////////////////////////////
		protected string AgentTypeToString(AgentType type)
		{
			// The primary server is shown simply as "Server"; the same text feeds the Type column
			// and the properties dialog.
			switch (type)
			{
				case AgentType.ReplicationAgent:
					return "Replication Agent";
				case AgentType.PrimaryServer:
					return "Server";
				case AgentType.MonitoringAgent:
					return "Monitoring Agent";
				case AgentType.Invalid:
				default:
					return "Invalid Type";
			}
		}
		
		/////////////////////////////////////////////////////////////////////////////////
		protected string RemotingAgentTypeToString(RemotingTypes.Enums.AgentType type)
		{
			// Only distinguishes the two remoting agent types; a Server-type agent is always named
			// "Monitoring Agent" here, with no check for the primary role.
			switch (type)
			{
				case RemotingTypes.Enums.AgentType.Server:
                    return "Monitoring Agent";
                case RemotingTypes.Enums.AgentType.Replication:
					return "Replication Agent";
				default:
					return "Unknown";
			}
		}
		
		/////////////////////////////////////////////////////////////////////////////////
		protected RemotingTypes.Enums.AgentType AgentTypeToRemotingAgentType(AgentType type)
		{
			// The server is itself a monitoring agent with the PRIMARY role, so it maps to
			// AgentType.Server (the monitoring agent type). Every URI rebuilt from a row relies
			// on this to match the URI the server uses for that agent.
			switch (type)
			{
				case AgentType.MonitoringAgent:
				case AgentType.PrimaryServer:
					return RemotingTypes.Enums.AgentType.Server;
				case AgentType.ReplicationAgent:
					return RemotingTypes.Enums.AgentType.Replication;
				case AgentType.Invalid:
				default:
					return RemotingTypes.Enums.AgentType.Unknown;
			}
		}
		
		/////////////////////////////////////////////////////////////////////////////////
		protected string AgentStatusToString(AgentStatus stat)
		{
			// Unknown and values outside the enum get two different texts, both ending in "!", so
			// they stand out in the Status column.
			switch (stat)
			{
				case AgentStatus.NotStarted:
					return "Stopped";
				case AgentStatus.NotResponding:
					return "Not Responding";
				case AgentStatus.Running:
					return "Running";
				case AgentStatus.ManagementOperationInProcess:
					return "Management Operation In Process";
				case AgentStatus.Paused:
					return "Paused";
				case AgentStatus.Unknown:
					return "Unknown Status!";
				default:
					return "Invalid Status!";
			}
		}
		
		/////////////////////////////////////////////////////////////////////////////////
		protected string PlatformTypeToString(PlatformType type)
		{
			switch (type)
			{
				// Several identifiers collapse to "Unknown". PlatformIdRA has no case of its own
				// and also falls to the default, although RefreshAgentListButtons treats it like
				// NT for credentials.
				case PlatformType.PlatformIdUnknown:
				// Unused Windows Modes
				case PlatformType.PlatformUndecided:
				case PlatformType.PlatformIdUnused1:
				case PlatformType.PlatformIdUnused2:
					return "Unknown";
	
				// Known Windows Types.
				case PlatformType.PlatformIdDOS:
					return "Microsoft DOS";
				case PlatformType.PlatformIdOS2:
					return "OS/2";
				case PlatformType.PlatformIdNT:
					return "Windows";
				case PlatformType.PlatformIdOSF:
					return "OSF";
				case PlatformType.PlatformIdVMS:
					return "VMS";

				// Unused MS Definitions
				case PlatformType.PlatformIdUnused8:
				case PlatformType.PlatformIdUnused9:
					return "Unknown";

				// Windows 9x and ME Types
				case PlatformType.PlatformIdWin:
					return "Windows 9x/ME";

				// Unknown Unix Types
				case PlatformType.PlatformIdUnix:
					return "Unix variant";
				
				// Filer and Unix Types
				case PlatformType.PlatformIdNetAppVFiler:
					return "NetApp VFiler";
				case PlatformType.PlatformIdNetAppFiler:
					return "NetApp Filer";
				case PlatformType.PlatformIdBlueArcFiler:
					return "BlueArc Filer";
				case PlatformType.PlatformIdSolaris:
					return "Solaris";
				case PlatformType.PlatformIdLinux:
					return "Linux";
				case PlatformType.PlatformIdEMCCelerra:
					return "EMC Celerra";
				default:
					return "Unknown";
			}
		}
		
		/////////////////////////////////////////////////////////////////////////////////
		protected string AddMachineNameFromUri(string sCurr, string sURI, bool bFullInfo)
		{
			// Appends the machine name of sURI to sCurr, inserting ", " only when sCurr already
			// has text. For example, "" then hostA gives "hostA", then a replication agent on
			// hostB with bFullInfo gives "hostA, hostB (Replication Agent)". A malformed URI
			// string throws from the Uri constructor.
			string sRetVal = sCurr;
			if (sCurr.Length > 0)
			{
				sRetVal += ", ";
			}
			
			// The string is parsed again so the machine name can be extracted from the agent URI's
			// instance data.
			Uri uri = new Uri(sURI);
			sRetVal += RemotingTypes.UriHelpers.GetMachineNameFromAgentUri(uri);
			
			// Only replication agents get a type suffix; monitoring agents and the server show the
			// bare machine name.
			if (bFullInfo == true)
			{
				// Get the agent type.  Only if it is replication do we add the type.
				RemotingTypes.Enums.AgentType type = RemotingTypes.UriHelpers.GetAgentTypeFromAgentUri(uri);
				if (type == RemotingTypes.Enums.AgentType.Replication)
				{
                    sRetVal += " (";
					sRetVal += "Replication Agent";
					sRetVal += ")";
				}
			}
			return sRetVal;
		}
		
		/////////////////////////////////////////////////////////////////////////////////
		protected void AddInstructionToList(int nIndex)
		{
			// Builds the action list row for the instruction at nIndex in m_InstructionList: the
			// action text, a comma list of target machines and the first parameter. The row's Tag
			// holds the Instruction itself, which commit and removal later read back.
			string[] arrItemString = new string[3];
			arrItemString[0] = InstructionTypeToString(((Instruction)m_InstructionList[nIndex]).Type);
			arrItemString[1] = "";
			arrItemString[2] = "";
			string targetType = "";
			
			// get machine names from the targets.
			string[] targets = ((Instruction)m_InstructionList[nIndex]).Targets;
			// Deploy rows list plain machine names because the agent type is appended to the
			// action text instead; other actions tag replication targets with their type.
			for (int i = 0; i < targets.Length; i++)
			{
				string target = targets[i];
				// The instruction is cast again from the ArrayList on each use; all the casts
				// refer to the same object.
				if (((Instruction)m_InstructionList[nIndex]).Type == InstructionType.Deploy)
				{
					arrItemString[1] = AddMachineNameFromUri(arrItemString[1], target, false);
				}
				else
				{
					arrItemString[1] = AddMachineNameFromUri(arrItemString[1], target, true);
				}
				// Only the first target decides the agent type; buttonDeploy_Click queues
				// monitoring and replication deploys as separate instructions, so a Deploy's
				// targets share one type.
				if (targetType.Length < 1)
				{
					Uri uri = new Uri(target);
					RemotingTypes.Enums.AgentType type = RemotingTypes.UriHelpers.GetAgentTypeFromAgentUri(uri);
					if (type == RemotingTypes.Enums.AgentType.Replication)
					{
						targetType = "Replication Agent";
					}
					else
					{
						targetType = "Monitoring Agent";
					}
				}
			}
			
			arrItemString[2] = "";
			// Only Parameter[0] is shown, so Deploy and SetCredentials rows display the username
			// and never the password.
			if ( (((Instruction)m_InstructionList[nIndex]).Parameter != null) &&
					(((Instruction)m_InstructionList[nIndex]).Parameter.Length > 0) )
			{
				arrItemString[2] = ((Instruction)m_InstructionList[nIndex]).Parameter[0];
			}
			
			// Add the Agent Type to the action string.
			if (((Instruction)m_InstructionList[nIndex]).Type == InstructionType.Deploy)
			{
				// Produces texts such as "Deploy Replication Agent" or "Deploy Monitoring Agent".
				arrItemString[0] += " ";
				arrItemString[0] += targetType;
			}
			
			// Add it to the list.
			ListViewItem lvItem = new ListViewItem(arrItemString, -1);
			// The Tag links the row back to its instruction for commit, removal and the completion
			// callback.
			lvItem.Tag = m_InstructionList[nIndex];
			listViewActionList.Items.Add(lvItem);
			
			// Refresh the buttons
			RefreshActionListButtons();
		}
		
		/////////////////////////////////////////////////////////////////////////////////
		protected Instruction AddInstruction(InstructionType type, string[] targets)
		{
			// Create and add our new instruction.
			int i = m_InstructionList.Add(new Instruction(type, targets));
			// ArrayList.Add returns the new element's index, which is never negative, so this
			// branch always runs. Each target's lower-cased URI is then registered in the
			// dictionary for this type; StringDictionary.Add throws on a key already present,
			// which is why callers filter through CheckAgainstInstructionList first.
			if (i >= 0)
			{
				switch (type)
				{
					case InstructionType.Deploy:
						foreach (string target in targets)
						{
							// Lower-casing gives the same key form used by every lookup, so URIs
							// differing only in case count as the same target.
							string sKey = target.ToLower();
							m_DeployList.Add(sKey, target);
						}
						break;
					case InstructionType.Upgrade:
						foreach (string target in targets)
						{
							string sKey = target.ToLower();
							m_UpgradeList.Add(sKey, target);
						}
						break;
					case InstructionType.Uninstall:
						foreach (string target in targets)
						{
							string sKey = target.ToLower();
							m_UninstallList.Add(sKey, target);
						}
						break;
					case InstructionType.Purge:
						foreach (string target in targets)
						{
							string sKey = target.ToLower();
							m_PurgeList.Add(sKey, target);
						}
						break;
					case InstructionType.SetCredentials:
						foreach (string target in targets)
						{
							string sKey = target.ToLower();
							m_SetCredList.Add(sKey, target);
						}
						break;
					case InstructionType.SetListeningPort:
						foreach (string target in targets)
						{
							string sKey = target.ToLower();
							m_SetPortList.Add(sKey, target);
						}
						break;
					case InstructionType.SetAppSnapSaveLocation:
						foreach (string target in targets)
						{
							string sKey = target.ToLower();
							m_SetAppSnapSaveLocList.Add(sKey, target);
						}
						break;
					case InstructionType.StartAgent:
						foreach (string target in targets)
						{
							string sKey = target.ToLower();
							m_StartAgentList.Add(sKey, target);
						}
						break;
					case InstructionType.StopAgent:
						foreach (string target in targets)
						{
							string sKey = target.ToLower();
							m_StopAgentList.Add(sKey, target);
						}
						break;
					case InstructionType.RestartAgent:
						foreach (string target in targets)
						{
							string sKey = target.ToLower();
							m_RestartAgentList.Add(sKey, target);
						}
						break;
					case InstructionType.PauseAgent:
						foreach (string target in targets)
						{
							string sKey = target.ToLower();
							m_PauseAgentList.Add(sKey, target);
						}
						break;
					case InstructionType.ResumeAgent:
						foreach (string target in targets)
						{
							string sKey = target.ToLower();
							m_ResumeAgentList.Add(sKey, target);
						}
						break;
				}

				// The row is added to the action list only after the targets have been registered.
				AddInstructionToList(i);
				// Returns the stored instruction; callers in this file ignore the result.
				return (Instruction)m_InstructionList[i];
			}
			return null;
		}
		
		/////////////////////////////////////////////////////////////////////////////////
		protected Instruction AddInstruction(InstructionType type, string[] targets, string param)
		{
			// Create and add our new instruction.
			int i = m_InstructionList.Add(new Instruction(type, targets, param));
			// Same registration as the parameterless overload; the instruction carries a single
			// string parameter, used for the port and save location actions.
			if (i >= 0)
			{
				switch (type)
				{
					case InstructionType.Deploy:
						foreach (string target in targets)
						{
							string sKey = target.ToLower();
							m_DeployList.Add(sKey, target);
						}
						break;
					case InstructionType.Upgrade:
						foreach (string target in targets)
						{
							string sKey = target.ToLower();
							m_UpgradeList.Add(sKey, target);
						}
						break;
					case InstructionType.Uninstall:
						foreach (string target in targets)
						{
							string sKey = target.ToLower();
							m_UninstallList.Add(sKey, target);
						}
						break;
					case InstructionType.Purge:
						foreach (string target in targets)
						{
							string sKey = target.ToLower();
							m_PurgeList.Add(sKey, target);
						}
						break;
					case InstructionType.SetCredentials:
						foreach (string target in targets)
						{
							string sKey = target.ToLower();
							m_SetCredList.Add(sKey, target);
						}
						break;
					case InstructionType.SetListeningPort:
						foreach (string target in targets)
						{
							string sKey = target.ToLower();
							m_SetPortList.Add(sKey, target);
						}
						break;
					case InstructionType.SetAppSnapSaveLocation:
						foreach (string target in targets)
						{
							string sKey = target.ToLower();
							m_SetAppSnapSaveLocList.Add(sKey, target);
						}
						break;
					case InstructionType.StartAgent:
						foreach (string target in targets)
						{
							string sKey = target.ToLower();
							m_StartAgentList.Add(sKey, target);
						}
						break;
					case InstructionType.StopAgent:
						foreach (string target in targets)
						{
							string sKey = target.ToLower();
							m_StopAgentList.Add(sKey, target);
						}
						break;
					case InstructionType.RestartAgent:
						foreach (string target in targets)
						{
							string sKey = target.ToLower();
							m_RestartAgentList.Add(sKey, target);
						}
						break;
					case InstructionType.PauseAgent:
						foreach (string target in targets)
						{
							string sKey = target.ToLower();
							m_PauseAgentList.Add(sKey, target);
						}
						break;
					case InstructionType.ResumeAgent:
						foreach (string target in targets)
						{
							string sKey = target.ToLower();
							m_ResumeAgentList.Add(sKey, target);
						}
						break;
				}
				
				AddInstructionToList(i);
				return (Instruction)m_InstructionList[i];
			}
			return null;
		}
		
		/////////////////////////////////////////////////////////////////////////////////
		protected Instruction AddInstruction(InstructionType type, string[] targets, string[] param)
		{
			// Create and add our new instruction.
			int i = m_InstructionList.Add(new Instruction(type, targets, param));
			// Same registration with an array of parameters, used for Deploy, SetCredentials and
			// Uninstall with new credentials.
			if (i >= 0)
			{
				switch (type)
				{
					case InstructionType.Deploy:
						foreach (string target in targets)
						{
							string sKey = target.ToLower();
							m_DeployList.Add(sKey, target);
						}
						break;
					case InstructionType.Upgrade:
						foreach (string target in targets)
						{
							string sKey = target.ToLower();
							m_UpgradeList.Add(sKey, target);
						}
						break;
					case InstructionType.Uninstall:
						foreach (string target in targets)
						{
							string sKey = target.ToLower();
							m_UninstallList.Add(sKey, target);
						}
						break;
					case InstructionType.Purge:
						foreach (string target in targets)
						{
							string sKey = target.ToLower();
							m_PurgeList.Add(sKey, target);
						}
						break;
					case InstructionType.SetCredentials:
						foreach (string target in targets)
						{
							string sKey = target.ToLower();
							m_SetCredList.Add(sKey, target);
						}
						break;
					case InstructionType.SetListeningPort:
						foreach (string target in targets)
						{
							string sKey = target.ToLower();
							m_SetPortList.Add(sKey, target);
						}
						break;
					case InstructionType.SetAppSnapSaveLocation:
						foreach (string target in targets)
						{
							string sKey = target.ToLower();
							m_SetAppSnapSaveLocList.Add(sKey, target);
						}
						break;
					case InstructionType.StartAgent:
						foreach (string target in targets)
						{
							string sKey = target.ToLower();
							m_StartAgentList.Add(sKey, target);
						}
						break;
					case InstructionType.StopAgent:
						foreach (string target in targets)
						{
							string sKey = target.ToLower();
							m_StopAgentList.Add(sKey, target);
						}
						break;
					case InstructionType.RestartAgent:
						foreach (string target in targets)
						{
							string sKey = target.ToLower();
							m_RestartAgentList.Add(sKey, target);
						}
						break;
					case InstructionType.PauseAgent:
						foreach (string target in targets)
						{
							string sKey = target.ToLower();
							m_PauseAgentList.Add(sKey, target);
						}
						break;
					case InstructionType.ResumeAgent:
						foreach (string target in targets)
						{
							string sKey = target.ToLower();
							m_ResumeAgentList.Add(sKey, target);
						}
						break;
				}
				
				AddInstructionToList(i);
				return (Instruction)m_InstructionList[i];
			}
			return null;
		}
		
		/////////////////////////////////////////////////////////////////////////////////
		protected string[] CheckAgainstInstructionList(InstructionType type, string[] arrTargets)
		{
			// Returns the subset of arrTargets that may be queued for this type, in their original
			// order, and shows one warning per reason for the rest. Conflicts are looked up by
			// lower-cased target URI in the per-type lists. Deploy is refused where
			// m_CurrentAgentList already holds the URI or a deploy to it is queued. Uninstall is refused where Upgrade,
			// SetCredentials, SetListeningPort, SetAppSnapSaveLocation or Uninstall is queued.
			// Upgrade is refused where Uninstall or Upgrade is queued, and Purge where Uninstall
			// or Purge is queued. Each Set action is refused where Uninstall or the same Set
			// action is queued. The five agent-control actions are refused where any one of them
			// is queued. An empty result means nothing may be queued.
			string[] targets;
			
			// Check the uris for duplicates.  If in a conflicting list, then ignore the target
			// and tell the user.
			if (type == InstructionType.Deploy)
			{
				// Deploys are checked against the agents that already exist and the deploys already queued.
				StringCollection acceptedList = new StringCollection();
				// Targets refused here are only used for the warning text; the result is built
				// from acceptedList alone.
				StringCollection refusedList = new StringCollection();
				
				// Collect the machines that already have agents so the user can be told.
				string sInvalidAdds = "";
				// A target is refused if an agent with that URI is already listed or a deploy to
				// it is already queued.
				foreach (string target in arrTargets)
				{
					string sKey = target.ToLower();
					// m_CurrentAgentList holds what the last PopulateAgentList showed, so an agent
					// deployed since then is only caught by m_DeployList. Both refusal reasons
					// share the single message below.
					if ( (m_CurrentAgentList.ContainsKey(sKey) == true) || (m_DeployList.ContainsKey(sKey) == true) )
					{
						sInvalidAdds = AddMachineNameFromUri(sInvalidAdds, target, false);
						refusedList.Add(target);
					}
					else
					{
						acceptedList.Add(target);
					}
				}
				// One box lists every refused machine rather than one box per target.
				if (sInvalidAdds.Length > 0)
				{
					System.Windows.Forms.MessageBox.Show(string.Format("Your action for the following machines is ignored because you already have agents on them: {0}", sInvalidAdds), "Conflict", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}

				// Accepted targets are copied into a new array in their original order.
				targets = new string[acceptedList.Count];
				int cnt = 0;
				foreach (string target in acceptedList)
				{
					targets[cnt] = target;
					cnt++;
				}
			}
			else if (type == InstructionType.Uninstall)
			{
				// UNINSTALLS can be 'checked out' by the machine having Upgrade,
				// SetCred, SetPort, or SetSaveLocation in the list.  Must tell the user what
				// to do when the instruction was ignored.
				StringCollection acceptedList = new StringCollection();
				// These collections only record refused targets; the messages are built from the
				// strings.
				StringCollection upgradeList = new StringCollection();
				StringCollection uninstallList = new StringCollection();
				string sTargetUpgradeAddErrors = "";
				string sTargetUninstallAddErrors = "";

				// The first matching check decides the refusal reason, so a target listed in both
				// Upgrade and Uninstall is reported only under the first message.
				foreach (string target in arrTargets)
				{
					string sKey = target.ToLower();
					// A queued upgrade, credential, port or save-location change blocks
					// uninstalling that agent; all four are reported under the upgrade wording.
					if ( (m_UpgradeList.ContainsKey(sKey) == true) ||
						 (m_SetCredList.ContainsKey(sKey) == true) ||
						 (m_SetPortList.ContainsKey(sKey) == true) ||
						 (m_SetAppSnapSaveLocList.ContainsKey(sKey) == true) )
					{
						// Upgrade, SetCred, Set Port, or Set Save Location.
						sTargetUpgradeAddErrors = AddMachineNameFromUri(sTargetUpgradeAddErrors, target, true);
						upgradeList.Add(target);
					}
					else if (m_UninstallList.ContainsKey(sKey) == true)
					{
						// In the list already.
						sTargetUninstallAddErrors = AddMachineNameFromUri(sTargetUninstallAddErrors, target, true);
						uninstallList.Add(target);
					}
					else
					{
						acceptedList.Add(target);
					}
				}
				
				// Notify if the user was trying to uninstall when another action was in there already.
				if (sTargetUpgradeAddErrors.Length > 0)
				{
					// The second message below covers targets already queued for uninstall.
					System.Windows.Forms.MessageBox.Show(string.Format("Your action for the following machines is ignored because you already scheduled to upgrade them: {0}", sTargetUpgradeAddErrors), "Conflict", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
				// Notify if the user was trying to uninstall when it was in there already.
				if (sTargetUninstallAddErrors.Length > 0)
				{
					System.Windows.Forms.MessageBox.Show(string.Format("Uninstalling agents on {0} is already in the list.", sTargetUninstallAddErrors), "Conflict", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
				
				// Create the new targets.
				targets = new string[acceptedList.Count];
				// An empty result tells the caller to queue nothing.
				int cnt = 0;
				foreach (string target in acceptedList)
				{
					targets[cnt] = target;
					cnt++;
				}
			}
			else if (type == InstructionType.Upgrade)
			{
				// UPGRADES can be 'checked out' by the machine having Uninstall in the list.
				StringCollection acceptedList = new StringCollection();
				// Uninstall is checked before Upgrade, so a target in both lists is reported as
				// scheduled for uninstall.
				StringCollection uninstallList = new StringCollection();
				StringCollection upgradeList = new StringCollection();
				string sTargetUninstallAddErrors = "";
				string sTargetUpgradeAddErrors = "";
				
				foreach (string target in arrTargets)
				{
					string sKey = target.ToLower();
					// Lower-cased key, matching the form AddInstruction registers.
					if (m_UninstallList.ContainsKey(sKey) == true)
					{
						sTargetUninstallAddErrors = AddMachineNameFromUri(sTargetUninstallAddErrors, target, true);
						uninstallList.Add(target);
					}
					else if (m_UpgradeList.ContainsKey(sKey) == true)
					{
						sTargetUpgradeAddErrors = AddMachineNameFromUri(sTargetUpgradeAddErrors, target, true);
						upgradeList.Add(target);
					}
					else
					{
						acceptedList.Add(target);
					}
				}
				
				// Notify the user that the reason for the failure...
				if (sTargetUninstallAddErrors.Length > 0)
				{
					System.Windows.Forms.MessageBox.Show(string.Format("Your action for the following machines is ignored because you already scheduled to uninstall them: {0}", sTargetUninstallAddErrors), "Conflict", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
				if (sTargetUpgradeAddErrors.Length > 0)
				{
					System.Windows.Forms.MessageBox.Show(string.Format("Upgrading agents on {0} is already in the list.", sTargetUpgradeAddErrors), "Conflict", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
				
				// Create the new targets.
				targets = new string[acceptedList.Count];
				int cnt = 0;
				foreach (string target in acceptedList)
				{
					targets[cnt] = target;
					cnt++;
				}
			}
			else if (type == InstructionType.Purge)
			{
				// PURGES can be 'checked out' by the machine having Uninstall or Purge in the list.
				StringCollection acceptedList = new StringCollection();
				// Purge conflicts with a queued uninstall or purge of the same agent.
				StringCollection uninstallList = new StringCollection();
				StringCollection purgeList = new StringCollection();
				string sTargetUninstallAddErrors = "";
				string sTargetPurgeAddErrors = "";
				
				foreach (string target in arrTargets)
				{
					string sKey = target.ToLower();
					// Uninstall takes precedence in reporting over a duplicate purge.
					if (m_UninstallList.ContainsKey(sKey) == true)
					{
						// In the uninstall list, so we ignore it and save for user notification.
						sTargetUninstallAddErrors = AddMachineNameFromUri(sTargetUninstallAddErrors, target, true);
						uninstallList.Add(target);
					}
					else if (m_PurgeList.ContainsKey(sKey) == true)
					{
						// In the list already.
						sTargetPurgeAddErrors = AddMachineNameFromUri(sTargetPurgeAddErrors, target, true);
						purgeList.Add(target);
					}
					else
					{
						acceptedList.Add(target);
					}
				}
				
				// Notify if the user was trying to setup Purge when Uninstall was in there already.
				if (sTargetUninstallAddErrors.Length > 0)
				{
					System.Windows.Forms.MessageBox.Show(string.Format("Your action for the following machines is ignored because you already scheduled to uninstall them: {0}", sTargetUninstallAddErrors), "Conflict", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
				// Notify if the user was trying to setup Purge when it was in there already.
				if (sTargetPurgeAddErrors.Length > 0)
				{
					System.Windows.Forms.MessageBox.Show(string.Format("Purging agents on {0} is already in the list.", sTargetPurgeAddErrors), "Conflict", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
				
				// Create the new targets.
				targets = new string[acceptedList.Count];
				int cnt = 0;
				foreach (string target in acceptedList)
				{
					targets[cnt] = target;
					cnt++;
				}
			}
			else if (type == InstructionType.SetCredentials)
			{
				// Set CREDENTIALS can be 'checked out' by the machine having Uninstall in the list.
				StringCollection acceptedList = new StringCollection();
				// Set Credentials conflicts with a queued uninstall or another credential change;
				// PropUserEvent also routes its credential changes through here.
				StringCollection uninstallList = new StringCollection();
				StringCollection setCredList = new StringCollection();
				string sTargetUninstallAddErrors = "";
				string sTargetSetCredAddErrors = "";
				
				foreach (string target in arrTargets)
				{
					string sKey = target.ToLower();
					// Uninstall is tested before the duplicate check.
					if (m_UninstallList.ContainsKey(sKey) == true)
					{
						// In the uninstall list, so we ignore it and save for user notification.
						sTargetUninstallAddErrors = AddMachineNameFromUri(sTargetUninstallAddErrors, target, true);
						uninstallList.Add(target);
					}
					else if (m_SetCredList.ContainsKey(sKey) == true)
					{
						// In the list already.
						sTargetSetCredAddErrors = AddMachineNameFromUri(sTargetSetCredAddErrors, target, true);
						setCredList.Add(target);
					}
					else
					{
						acceptedList.Add(target);
					}
				}
				
				// Notify if the user was trying to setup Set Credentials when Uninstall was in there already.
				if (sTargetUninstallAddErrors.Length > 0)
				{
					System.Windows.Forms.MessageBox.Show(string.Format("Your action for the following machines is ignored because you already scheduled to uninstall them: {0}", sTargetUninstallAddErrors), "Conflict", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
				// Notify if the user was trying to setup Set Credentials when it was in there already.
				if (sTargetSetCredAddErrors.Length > 0)
				{
					System.Windows.Forms.MessageBox.Show(string.Format("Setting credentials on {0} is already in the list.", sTargetSetCredAddErrors), "Conflict", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
				
				// Create the new targets.
				targets = new string[acceptedList.Count];
				int cnt = 0;
				foreach (string target in acceptedList)
				{
					targets[cnt] = target;
					cnt++;
				}
			}
			else if (type == InstructionType.SetListeningPort)
			{
				// Set LISTENING PORT can be 'checked out' by the machine having Uninstall in the list.
				StringCollection acceptedList = new StringCollection();
				// Set Listening Port follows the same two checks, against uninstall and its own
				// list.
				StringCollection uninstallList = new StringCollection();
				StringCollection setPortList = new StringCollection();
				string sTargetUninstallAddErrors = "";
				string sTargetSetPortAddErrors = "";
				
				foreach (string target in arrTargets)
				{
					string sKey = target.ToLower();
					if (m_UninstallList.ContainsKey(sKey) == true)
					{
						// In the uninstall list, so we ignore it and save for user notification.
						sTargetUninstallAddErrors = AddMachineNameFromUri(sTargetUninstallAddErrors, target, true);
						uninstallList.Add(target);
					}
					else if (m_SetPortList.ContainsKey(sKey) == true)
					{
						// In the list already.
						sTargetSetPortAddErrors = AddMachineNameFromUri(sTargetSetPortAddErrors, target, true);
						setPortList.Add(target);
					}
					else
					{
						acceptedList.Add(target);
					}
				}
				
				// Notify if the user was trying to setup Set Port when Uninstall was in there already.
				if (sTargetUninstallAddErrors.Length > 0)
				{
					System.Windows.Forms.MessageBox.Show(string.Format("Your action for the following machines is ignored because you already scheduled to uninstall them: {0}", sTargetUninstallAddErrors), "Conflict", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
				// Notify if the user was trying to setup Set Port when it was in there already.
				if (sTargetSetPortAddErrors.Length > 0)
				{
					System.Windows.Forms.MessageBox.Show(string.Format("Setting listening port on {0} is already in the list.", sTargetSetPortAddErrors), "Conflict", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
				
				// Create the new targets.
				targets = new string[acceptedList.Count];
				int cnt = 0;
				foreach (string target in acceptedList)
				{
					targets[cnt] = target;
					cnt++;
				}
			}
			else if (type == InstructionType.SetAppSnapSaveLocation)
			{
				// Set SAVE LOCATION can be 'checked out' by the machine having Uninstall in the list.
				StringCollection acceptedList = new StringCollection();
				// Set Save Location follows the same two checks, against uninstall and its own
				// list.
				StringCollection uninstallList = new StringCollection();
				StringCollection setSaveLocList = new StringCollection();
				string sTargetUninstallAddErrors = "";
				string sTargetSetSaveLocAddErrors = "";
				
				foreach (string target in arrTargets)
				{
					string sKey = target.ToLower();
					if (m_UninstallList.ContainsKey(sKey) == true)
					{
						// In the uninstall list, so we ignore it and save for user notification.
						sTargetUninstallAddErrors = AddMachineNameFromUri(sTargetUninstallAddErrors, target, true);
						uninstallList.Add(target);
					}
					else if (m_SetAppSnapSaveLocList.ContainsKey(sKey) == true)
					{
						// In the list already.
						sTargetSetSaveLocAddErrors = AddMachineNameFromUri(sTargetSetSaveLocAddErrors, target, true);
						setSaveLocList.Add(target);
					}
					else
					{
						acceptedList.Add(target);
					}
				}
				
				// Notify if the user was trying to setup Set Save Location when Uninstall was in there already.
				if (sTargetUninstallAddErrors.Length > 0)
				{
					System.Windows.Forms.MessageBox.Show(string.Format("Your action for the following machines is ignored because you already scheduled to uninstall them: {0}", sTargetUninstallAddErrors), "Conflict", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
				// Notify if the user was trying to setup Set Save Location when it was in there already.
				if (sTargetSetSaveLocAddErrors.Length > 0)
				{
					System.Windows.Forms.MessageBox.Show(string.Format("Setting application snapshot save location on {0} is already in the list.", sTargetSetSaveLocAddErrors), "Conflict", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
				
				// Create the new targets.
				targets = new string[acceptedList.Count];
				int cnt = 0;
				foreach (string target in acceptedList)
				{
					targets[cnt] = target;
					cnt++;
				}
			}
            else if ((type == InstructionType.StartAgent) ||
                (type == InstructionType.StopAgent) ||
                (type == InstructionType.RestartAgent) ||
                (type == InstructionType.PauseAgent) ||
                (type == InstructionType.ResumeAgent))
            {
				// Start, stop, restart, pause and resume are checked against each other's lists.
				StringCollection acceptedList = new StringCollection();
				// A target already queued for any control action is refused, whichever action is
				// requested now; for example a queued Stop on hostA blocks a later Start on hostA.
				StringCollection conflictList = new StringCollection();
				string sTargetStartAddErrors = "";
				string sTargetStopAddErrors = "";
				string sTargetRestartAddErrors = "";
				string sTargetPauseAddErrors = "";
				string sTargetResumeAddErrors = "";
				
				foreach (string target in arrTargets)
				{
					string sKey = target.ToLower();
					// Lists are checked in the order Start, Stop, Restart, Pause, Resume, and the
					// first hit decides which message names the machine.
					if (m_StartAgentList.ContainsKey(sKey) == true)
					{
						// In the start list already.
						sTargetStartAddErrors = AddMachineNameFromUri(sTargetStartAddErrors, target, false);
						conflictList.Add(target);
					}
					else if (m_StopAgentList.ContainsKey(sKey) == true)
					{
						// In the stop list already.
						sTargetStopAddErrors = AddMachineNameFromUri(sTargetStopAddErrors, target, false);
						conflictList.Add(target);
					}
					else if (m_RestartAgentList.ContainsKey(sKey) == true)
					{
						// In the restart list already.
						sTargetRestartAddErrors = AddMachineNameFromUri(sTargetRestartAddErrors, target, false);
						conflictList.Add(target);
					}
					else if (m_PauseAgentList.ContainsKey(sKey) == true)
					{
						// In the pause list already.
						sTargetPauseAddErrors = AddMachineNameFromUri(sTargetPauseAddErrors, target, false);
						conflictList.Add(target);
					}
					else if (m_ResumeAgentList.ContainsKey(sKey) == true)
					{
						// In the resume list already.
						sTargetResumeAddErrors = AddMachineNameFromUri(sTargetResumeAddErrors, target, false);
						conflictList.Add(target);
					}
					else
					{
						acceptedList.Add(target);
					}
				}
				
				// Notify if the user was trying to start when Start was in there already.
				if (sTargetStartAddErrors.Length > 0)
				{
					System.Windows.Forms.MessageBox.Show(string.Format("Your action for the following machines is ignored because you have already scheduled to start them: {0}", sTargetStartAddErrors), "Conflict", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
				// Notify if the user was trying to stop when Stop was in there already.
				if (sTargetStopAddErrors.Length > 0)
				{
					System.Windows.Forms.MessageBox.Show(string.Format("Your action for the following machines is ignored because you have already scheduled to stop them: {0}", sTargetStopAddErrors), "Conflict", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
				// Notify if the user was trying to restart when Restart was in there already.
				if (sTargetRestartAddErrors.Length > 0)
				{
					System.Windows.Forms.MessageBox.Show(string.Format("Your action for the following machines is ignored because you have already scheduled to restart them: {0}", sTargetRestartAddErrors), "Conflict", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
				// Notify if the user was trying to pause when Pause was in there already.
				if (sTargetPauseAddErrors.Length > 0)
				{
					System.Windows.Forms.MessageBox.Show(string.Format("Your action for the following machines is ignored because you have already scheduled to pause them: {0}", sTargetPauseAddErrors), "Conflict", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
				// Notify if the user was trying to resume when Resume was in there already.
				if (sTargetResumeAddErrors.Length > 0)
				{
					System.Windows.Forms.MessageBox.Show(string.Format("Your action for the following machines is ignored because you have already scheduled to resume them: {0}", sTargetResumeAddErrors), "Conflict", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
				
				// Create the new targets.
				targets = new string[acceptedList.Count];
				int cnt = 0;
				foreach (string target in acceptedList)
				{
					targets[cnt] = target;
					cnt++;
				}
			}
			else
			{
				// Other types, such as Invalid, are not filtered; the array just allocated is
				// replaced by arrTargets itself, so the caller gets its own array back.
				targets = new string[arrTargets.Length];
				targets = arrTargets;
			}
			
			// Never null for the handled types; possibly empty when every target was refused.
			return targets;
		}
		
		/////////////////////////////////////////////////////////////////////////////////
		protected void UpgradeAgentUserEvent()
		{
			// Builds one agent URI per selected row from the row's type and the machine name in
			// column 0, in the same form PopulateAgentList stored in m_CurrentAgentList, then
			// queues an upgrade for whichever targets pass the conflict check.
			if (listViewAgentList.SelectedItems.Count > 0)
			{
				string[] targets = new string[listViewAgentList.SelectedItems.Count];
				int cnt = 0;
				foreach (ListViewItem lvItem in listViewAgentList.SelectedItems)
				{
					TagItem item = (TagItem)lvItem.Tag;
					if (item != null)
					{
						// The type passes through AgentTypeToRemotingAgentType, so a primary
						// server and a monitoring agent on the same machine build the same URI.
						Uri uri = new Uri("dfsSharp.Server.DataCollector.AgentObject", RemotingTypes.UriHelpers.CreateAgentUriInstanceData(AgentTypeToRemotingAgentType(item.Type), lvItem.SubItems[0].Text));
						targets[cnt] = uri.ToString();
						cnt++;
					}
				}
				
				// Targets refused here have already been reported to the user.
				targets = CheckAgainstInstructionList(InstructionType.Upgrade, targets);
				// Nothing is queued if every target was refused.
				if (targets.Length > 0)
				{
					AddInstruction(InstructionType.Upgrade, targets);
				}
            }
		}
		
		/////////////////////////////////////////////////////////////////////////////////
		protected void UninstallAgentUserEvent()
		{
			// Asks for uninstall credentials before building targets; cancelling the dialog queues
			// nothing.
			if (listViewAgentList.SelectedItems.Count > 0)
			{
				// The dialog either keeps the existing credentials or supplies new ones.
				UninstallCredForm uf = new UninstallCredForm();
				// The dialog is modal over this form.
				if (uf.ShowDialog(this) == DialogResult.OK)
				{
					string[] targets = new string[listViewAgentList.SelectedItems.Count];
					int cnt = 0;
					foreach (ListViewItem lvItem in listViewAgentList.SelectedItems)
					{
						TagItem item = (TagItem)lvItem.Tag;
						if (item != null)
						{
							Uri uri = new Uri("dfsSharp.Server.DataCollector.AgentObject", RemotingTypes.UriHelpers.CreateAgentUriInstanceData(AgentTypeToRemotingAgentType(item.Type), lvItem.SubItems[0].Text));
							targets[cnt] = uri.ToString();
							cnt++;
						}
					}
					
					targets = CheckAgainstInstructionList(InstructionType.Uninstall, targets);
					if (targets.Length > 0)
					{
						// With existing credentials the instruction carries no parameters, and
						// ExecuteInstruction passes null credentials to the server.
						if (uf.UseExisting == true)
						{
							AddInstruction(InstructionType.Uninstall, targets);
						}
						else
						{
							string[] param = new string[2];
							param[0] = uf.Username;
							param[1] = uf.Password;
							AddInstruction(InstructionType.Uninstall, targets, param);
						}
					}
                }
            }
		}
		
		/////////////////////////////////////////////////////////////////////////////////
		protected void PurgeAgentUserEvent()
		{
			// Same pattern as upgrade, queuing Purge for the accepted targets.
			if (listViewAgentList.SelectedItems.Count > 0)
			{
				string[] targets = new string[listViewAgentList.SelectedItems.Count];
				int cnt = 0;
				foreach (ListViewItem lvItem in listViewAgentList.SelectedItems)
				{
					TagItem item = (TagItem)lvItem.Tag;
					if (item != null)
					{
						Uri uri = new Uri("dfsSharp.Server.DataCollector.AgentObject", RemotingTypes.UriHelpers.CreateAgentUriInstanceData(AgentTypeToRemotingAgentType(item.Type), lvItem.SubItems[0].Text));
						targets[cnt] = uri.ToString();
						cnt++;
					}
				}
				
				// Purge is refused for agents already queued for uninstall or purge.
				targets = CheckAgainstInstructionList(InstructionType.Purge, targets);
				if (targets.Length > 0)
				{
					AddInstruction(InstructionType.Purge, targets);
				}
            }
 		}
		
		/////////////////////////////////////////////////////////////////////////////////
		protected void SetCredUserEvent()
		{
			// Collects the selected agents' URIs and works out a shared username to pre-fill the
			// credentials dialog; the dialog is shown only if some target survives the conflict
			// check, and an instruction is queued only if the user changed something.
			if (listViewAgentList.SelectedItems.Count > 0)
			{
				string[] targets = new string[listViewAgentList.SelectedItems.Count];
				
				int cnt= 0;
				string sUsername = "";
				string sPassword = "";
				string sPrimaryNames = "";
				foreach (ListViewItem lvItem in listViewAgentList.SelectedItems)
				{
					TagItem item = (TagItem)lvItem.Tag;
					if (item != null)
					{
						Uri uri = new Uri("dfsSharp.Server.DataCollector.AgentObject", RemotingTypes.UriHelpers.CreateAgentUriInstanceData(AgentTypeToRemotingAgentType(item.Type), lvItem.SubItems[0].Text));
						targets[cnt] = uri.ToString();
						cnt++;
						
						// Warn if we are changing a primary server!
						if (item.Type == AgentType.PrimaryServer)
						{
							// Only the last primary server found is kept, so the warning names one
							// machine even if several were selected.
							sPrimaryNames = lvItem.SubItems[0].Text;
						}
						
						// See if default set cred dialog should have default to all having the
						// same credentials!
						if (cnt == 1)
						{
							// The first agent seeds the defaults; later agents clear both fields
							// if their username differs. For example "svc", "svc", "admin" leaves
							// an empty username and password.
							sUsername = item.Username;
							sPassword = item.Password;
						}
						else
						{
							// Only usernames are compared; the password follows whichever value
							// the first agent had.
							if (sUsername != item.Username)
							{
								sUsername = "";
								sPassword = "";
							}
						}
					}
				}
				
				// Notify if we are trying to do this on a server.
				if (sPrimaryNames.Length > 0)
				{
					System.Windows.Forms.MessageBox.Show(string.Format("You are trying to change credential on server '{0}'.  The credential changes would not be effective until you manually restart the server after the set credential finishes successfully.", sPrimaryNames), "Set Credentials on Primary Server", MessageBoxButtons.OK, MessageBoxIcon.Information);
				}
                
				// The check happens before the dialog, so the user is not asked for values that
				// would be discarded.
				targets = CheckAgainstInstructionList(InstructionType.SetCredentials, targets);
				if (targets.Length > 0)
				{
					// Show the dialog to ask what credential to change to!
					CredentialsForm dlg = new CredentialsForm();
					// The dialog starts with the shared username, or blank when the selection
					// disagreed.
					dlg.Username = sUsername;
					dlg.Password = sPassword;
					if (dlg.ShowDialog(this) == DialogResult.OK)
					{
						// If the user changed the credentials do it, otherwise just get out here.
						if ( (dlg.UsernameChanged == true) ||
							 (dlg.PasswordChanged == true) )
						{
							// Parameters are [username, password], the layout ExecuteInstruction's
							// SetCredentials branch expects.
							string[] param = new string[2];
							param[0] = dlg.Username;
							param[1] = dlg.Password;
							AddInstruction(InstructionType.SetCredentials, targets, param);
						}
					}
				}
            }
 		}
		
		/////////////////////////////////////////////////////////////////////////////////
		protected void SetPortUserEvent()
		{
			// Pre-fills the port dialog with the selected agents' common port, or 0 when they
			// differ, and queues a change only if the user enters something else.
			if (listViewAgentList.SelectedItems.Count > 0)
			{
				string[] targets = new string[listViewAgentList.SelectedItems.Count];
				
				int cnt= 0;
				int port = 0;
				foreach (ListViewItem lvItem in listViewAgentList.SelectedItems)
				{
					TagItem item = (TagItem)lvItem.Tag;
					if (item != null)
					{
						Uri uri = new Uri("dfsSharp.Server.DataCollector.AgentObject", RemotingTypes.UriHelpers.CreateAgentUriInstanceData(AgentTypeToRemotingAgentType(item.Type), lvItem.SubItems[0].Text));
						targets[cnt] = uri.ToString();
						cnt++;
						
						// See if default set port dialog should have default to all having the
						// same port!
						if (cnt == 1)
						{
							// The first agent seeds the port; any later agent with a different
							// port resets it to 0.
							port = item.ListeningPort;
						}
						else
						{
							if (port != item.ListeningPort)
							{
								// Once reset to 0, a later agent compares against 0 and the value
								// stays 0.
								port = 0;
							}
						}
					}
				}
				
				// Conflicts are filtered before the dialog opens.
				targets = CheckAgainstInstructionList(InstructionType.SetListeningPort, targets);
				if (targets.Length > 0)
				{
					// Show the dialog to ask what port to change to!
					SetPortForm dlg = new SetPortForm();
					// For example, three agents all on 6001 pre-fill 6001; a mix of 6001 and 7000
					// pre-fills 0.
					dlg.ListeningPort = port;
					if (dlg.ShowDialog(this) == DialogResult.OK)
					{
						// If the user changed the port, do it, otherwise just get out here.
						if (dlg.ListeningPort != port)
						{
							// Re-entering the pre-filled value queues nothing; with a mixed
							// selection any port other than 0 is queued. The port travels as text.
							AddInstruction(InstructionType.SetListeningPort, targets, dlg.ListeningPort.ToString());
						}
					}
				}
            }
		}

		/////////////////////////////////////////////////////////////////////////////////
		protected void SetAppSnapSaveLocUserEvent()
		{
			// Same pattern for the application snapshot save location: a shared path or blank, and
			// a queued change only when it differs.
			if (listViewAgentList.SelectedItems.Count > 0)
			{
				string[] targets = new string[listViewAgentList.SelectedItems.Count];
				
				int cnt= 0;
				string sSaveLoc = "";
				foreach (ListViewItem lvItem in listViewAgentList.SelectedItems)
				{
					TagItem item = (TagItem)lvItem.Tag;
					if (item != null)
					{
						Uri uri = new Uri("dfsSharp.Server.DataCollector.AgentObject", RemotingTypes.UriHelpers.CreateAgentUriInstanceData(AgentTypeToRemotingAgentType(item.Type), lvItem.SubItems[0].Text));
						targets[cnt] = uri.ToString();
						cnt++;
						
						// See if default set save location dialog should have default to all having the
						// same save location!
						if (cnt == 1)
						{
							// The first agent seeds the path; any differing agent clears it to an
							// empty string.
							sSaveLoc = item.AppSnapSaveLocation;
						}
						else
						{
							if (sSaveLoc != item.AppSnapSaveLocation)
							{
								sSaveLoc = "";
							}
						}
					}
				}
				
				targets = CheckAgainstInstructionList(InstructionType.SetAppSnapSaveLocation, targets);
				if (targets.Length > 0)
				{
                    // Show the dialog to ask what save location to change to!
                    SetSaveLocForm dlg = new SetSaveLocForm();
					// The dialog receives the server name from the remoting client.
					dlg.ServerName = m_RemotingClient.ServerName;
					// Blank when the selected agents disagreed.
					dlg.AppSnapSaveLoc = sSaveLoc;
					if (dlg.ShowDialog(this) == DialogResult.OK)
					{
						// If the user changed the save location, do it, otherwise just get out here.
						if ( (dlg.AppSnapSaveLocChanged == true) &&
							 (dlg.AppSnapSaveLoc != sSaveLoc) )
						{
							// The dialog must report a change and the text must differ from the
							// pre-filled value before anything is queued.
							AddInstruction(InstructionType.SetAppSnapSaveLocation, targets, dlg.AppSnapSaveLoc);
						}
					}
				}
            }
		}

		/////////////////////////////////////////////////////////////////////////////////
		protected void PropUserEvent()
		{
			if (listViewAgentList.SelectedItems.Count > 0)
			{
				// Shows the properties dialog for the selection and queues credential and port
				// changes made there, through the same conflict checks as the dedicated buttons.
				AgentPropForm dlg = new AgentPropForm();
				string sOldUsername;
				string sOldPassword;
				int nOldPort;
				// With several rows selected, each field starts from the first row's value and
				// becomes the placeholder text as soon as any row differs.
				if (listViewAgentList.SelectedItems.Count > 1)
				{
					// Make sure each property is the same in all the items selected!
					// Start with setting to the first value.
					string AgentName = "<... Multiple Values ...>";
					string Status = "<... Multiple Values ...>";
					string Type = "<... Multiple Values ...>";
					string Version = "<... Multiple Values ...>";
					string DeployedBy = "<... Multiple Values ...>";
					string DeployedOn = "<... Multiple Values ...>";
					string Username = "<... Multiple Values ...>";
					string Password = "<... Multiple Values ...>";
					int ListeningPort = 0;
					PlatformType Plat;
					string Platform = "<... Multiple Values ...>";
					bool bPort = false;
					
					// The loop below also visits the first row, which always matches itself.
					AgentName = ((TagItem)listViewAgentList.SelectedItems[0].Tag).MachineName;
					Status = ((TagItem)listViewAgentList.SelectedItems[0].Tag).Status;
					AgentType lvType = ((TagItem)listViewAgentList.SelectedItems[0].Tag).Type;
					Type = AgentTypeToString(lvType);
					Version = ((TagItem)listViewAgentList.SelectedItems[0].Tag).Version;
					DeployedBy = ((TagItem)listViewAgentList.SelectedItems[0].Tag).DeployedBy;
					DeployedOn = ((TagItem)listViewAgentList.SelectedItems[0].Tag).DeployedOn;
					Username = ((TagItem)listViewAgentList.SelectedItems[0].Tag).Username;
					Password = ((TagItem)listViewAgentList.SelectedItems[0].Tag).Password;
					ListeningPort = ((TagItem)listViewAgentList.SelectedItems[0].Tag).ListeningPort;
					Plat = ((TagItem)listViewAgentList.SelectedItems[0].Tag).PlatformType;
					Platform = PlatformTypeToString(Plat);
					
					bPort = false;
					// Differing usernames or passwords also disable the dialog's credential
					// controls, and differing ports disable its port control.
					foreach (ListViewItem lvItem in listViewAgentList.SelectedItems)
					{
						TagItem item = (TagItem)lvItem.Tag;
						if (item.MachineName != AgentName)
						{
							AgentName = "<... Multiple Values ...>";
						}
						if (item.Status != Status)
						{
							Status = "<... Multiple Values ...>";
						}
						if (item.Type != lvType)
						{
							Type = "<... Multiple Values ...>";
						}
						if (item.Version != Version)
						{
							Version = "<... Multiple Values ...>";
						}
						if (item.DeployedBy != DeployedBy)
						{
							DeployedBy = "<... Multiple Values ...>";
						}
						if (item.DeployedOn != DeployedOn)
						{
							DeployedOn = "<... Multiple Values ...>";
						}
						if (item.Username != Username)
						{
							Username = "<... Multiple Values ...>";
							// The credential controls cannot then be edited for the mixed
							// selection.
							dlg.CredentialCtrlEnabled = false;
						}
						if (item.Password != Password)
						{
							Password = "<... Multiple Values ...>";
							dlg.CredentialCtrlEnabled = false;
						}
						if (item.PlatformType != Plat)
						{
							Platform = "<... Multiple Values ...>";
						}
						// The port is not replaced by a placeholder; only its control is disabled.
						if (item.ListeningPort != ListeningPort)
						{
							bPort = true;
						}
					}
					
					dlg.AgentName = AgentName;
					dlg.Status = Status;
					dlg.Type = Type;
					dlg.Version = Version;
					dlg.DeployedBy = DeployedBy;
					dlg.DeployedOn = DeployedOn;
					dlg.Username = Username;
					dlg.Password = Password;
					dlg.ListeningPort = ListeningPort;
					dlg.Platform = Platform;
					// The port control is enabled only when every selected agent shares the port.
					dlg.ListeningPortCtrlEnabled = !bPort;

					// The values shown are remembered so that only real edits count as changes.
					sOldUsername = Username;
					sOldPassword = Password;
					nOldPort = ListeningPort;
				}
				else
				{
					TagItem item = (TagItem)listViewAgentList.SelectedItems[0].Tag;
					dlg.AgentName = item.MachineName;
					dlg.Status = item.Status;
					dlg.Type = AgentTypeToString(item.Type);
					dlg.Version = item.Version;
					dlg.DeployedBy = item.DeployedBy;
					dlg.DeployedOn = item.DeployedOn;
					dlg.Username = item.Username;
					dlg.Password = item.Password;
					dlg.ListeningPort = item.ListeningPort;
					dlg.Platform = PlatformTypeToString(item.PlatformType);
					
					// A single selection shows the agent's values directly.
					sOldUsername = item.Username;
					sOldPassword = item.Password;
					nOldPort = item.ListeningPort;
				}

				if (dlg.ShowDialog(this) == DialogResult.OK)
				{
					// Two independent changes; either or both may be queued.
					bool bSetCreds = false;
					bool bSetPort = false;
					
					// If the user changed the credentials, do it.
					if ( (dlg.UsernameChanged == true) ||
					     (dlg.PasswordChanged == true) )
					{
						// Both the dialog's change flag and a differing value are required;
						// editing a field and typing the old value back queues nothing.
						if ( (dlg.Username != sOldUsername) ||
						     (dlg.Password != sOldPassword) )
						{
							bSetCreds = true;
						}
					}

					// If the user changed the listening port, do it.
					if (dlg.ListeningPort != nOldPort)
					{
						// Any port other than the one shown counts as a change.
						bSetPort = true;
					}

					// Only need to do this if it was changed...
					if ( (bSetCreds == true) ||
						 (bSetPort == true) )
					{
						// Targets are built only once it is known that something will be queued.
						string[] targets = new string[listViewAgentList.SelectedItems.Count];
				        			
						int cnt= 0;
						foreach (ListViewItem lvItem in listViewAgentList.SelectedItems)
						{
							TagItem item = (TagItem)lvItem.Tag;
							if (item != null)
							{
								Uri uri = new Uri("dfsSharp.Server.DataCollector.AgentObject", RemotingTypes.UriHelpers.CreateAgentUriInstanceData(AgentTypeToRemotingAgentType(item.Type), lvItem.SubItems[0].Text));
								targets[cnt] = uri.ToString();
								cnt++;
							}
						}
						
						if (bSetCreds == true)
						{
							// Credential and port changes are filtered separately, so a target can
							// be refused for one and accepted for the other.
							string[] credTargets = CheckAgainstInstructionList(InstructionType.SetCredentials, targets);
							if (credTargets.Length > 0)
							{
								string[] param = new string[2];
								param[0] = dlg.Username;
								param[1] = dlg.Password;
								AddInstruction(InstructionType.SetCredentials, credTargets, param);
							}
						}
						
						if (bSetPort == true)
						{
							// The port goes into the instruction as text, parsed back in
							// ExecuteInstruction.
							string[] portTargets = CheckAgainstInstructionList(InstructionType.SetListeningPort, targets);
							if (portTargets.Length > 0)
							{
								AddInstruction(InstructionType.SetListeningPort, portTargets, dlg.ListeningPort.ToString());
							}
						}
					}
				}
            }
		}

		/////////////////////////////////////////////////////////////////////////////////
		protected void KickHealthCheckUserEvent()
		{
			// With a selection, only the selected agents are health-checked; without one, every
			// agent is. Both paths end in a full list refresh through KickHealthCheckCallback.
			if (listViewAgentList.SelectedItems.Count > 0)
			{
				Uri[] targets = new Uri[listViewAgentList.SelectedItems.Count];
				int cnt = 0;
				foreach (ListViewItem lvItem in listViewAgentList.SelectedItems)
				{
					TagItem item = (TagItem)lvItem.Tag;
					if (item != null)
					{
						targets[cnt] = new Uri("dfsSharp.Server.DataCollector.AgentObject", RemotingTypes.UriHelpers.CreateAgentUriInstanceData(AgentTypeToRemotingAgentType(item.Type), lvItem.SubItems[0].Text));
						cnt++;
					}
				}
				// Runs on a worker; the user is not blocked while the server checks.
				AsyncKickAgentHealthCheck(targets);
            }
            else
            {
                // Health-checks every agent found under the agents node.
                AsyncKickHealthCheck();
            }
		}
		
		/////////////////////////////////////////////////////////////////////////////////
		protected void StartAgentEvent()
		{
			// Queues Start for the selected agents, minus any target already queued for a control
			// action.
			if (listViewAgentList.SelectedItems.Count > 0)
			{
				string[] targets = new string[listViewAgentList.SelectedItems.Count];
				int cnt = 0;
				foreach (ListViewItem lvItem in listViewAgentList.SelectedItems)
				{
					TagItem item = (TagItem)lvItem.Tag;
					if (item != null)
					{
						Uri uri = new Uri("dfsSharp.Server.DataCollector.AgentObject", RemotingTypes.UriHelpers.CreateAgentUriInstanceData(AgentTypeToRemotingAgentType(item.Type), lvItem.SubItems[0].Text));
						targets[cnt] = uri.ToString();
						cnt++;
					}
				}
				targets = CheckAgainstInstructionList(InstructionType.StartAgent, targets);
				if (targets.Length > 0)
				{
					AddInstruction(InstructionType.StartAgent, targets);
				}
			}
		}
		
		/////////////////////////////////////////////////////////////////////////////////
		protected void StopAgentEvent()
		{
			// Same as StartAgentEvent, queuing Stop.
			if (listViewAgentList.SelectedItems.Count > 0)
			{
				string[] targets = new string[listViewAgentList.SelectedItems.Count];
				int cnt = 0;
				foreach (ListViewItem lvItem in listViewAgentList.SelectedItems)
				{
					TagItem item = (TagItem)lvItem.Tag;
					if (item != null)
					{
						Uri uri = new Uri("dfsSharp.Server.DataCollector.AgentObject", RemotingTypes.UriHelpers.CreateAgentUriInstanceData(AgentTypeToRemotingAgentType(item.Type), lvItem.SubItems[0].Text));
						targets[cnt] = uri.ToString();
						cnt++;
					}
				}
				targets = CheckAgainstInstructionList(InstructionType.StopAgent, targets);
				if (targets.Length > 0)
				{
					AddInstruction(InstructionType.StopAgent, targets);
				}
			}
		}
		
		/////////////////////////////////////////////////////////////////////////////////
		protected void RestartAgentEvent()
		{
			// Same as StartAgentEvent, queuing Restart, which ExecuteInstruction runs as a
			// shutdown followed by a start.
			if (listViewAgentList.SelectedItems.Count > 0)
			{
				string[] targets = new string[listViewAgentList.SelectedItems.Count];
				int cnt = 0;
				foreach (ListViewItem lvItem in listViewAgentList.SelectedItems)
				{
					TagItem item = (TagItem)lvItem.Tag;
					if (item != null)
					{
						Uri uri = new Uri("dfsSharp.Server.DataCollector.AgentObject", RemotingTypes.UriHelpers.CreateAgentUriInstanceData(AgentTypeToRemotingAgentType(item.Type), lvItem.SubItems[0].Text));
						targets[cnt] = uri.ToString();
						cnt++;
					}
				}
				targets = CheckAgainstInstructionList(InstructionType.RestartAgent, targets);
				if (targets.Length > 0)
				{
					AddInstruction(InstructionType.RestartAgent, targets);
				}
			}
		}
		
		/////////////////////////////////////////////////////////////////////////////////
		protected void PauseAgentEvent()
		{
			// Same as StartAgentEvent, queuing Pause.
			if (listViewAgentList.SelectedItems.Count > 0)
			{
				string[] targets = new string[listViewAgentList.SelectedItems.Count];
				int cnt = 0;
				foreach (ListViewItem lvItem in listViewAgentList.SelectedItems)
				{
					TagItem item = (TagItem)lvItem.Tag;
					if (item != null)
					{
						Uri uri = new Uri("dfsSharp.Server.DataCollector.AgentObject", RemotingTypes.UriHelpers.CreateAgentUriInstanceData(AgentTypeToRemotingAgentType(item.Type), lvItem.SubItems[0].Text));
						targets[cnt] = uri.ToString();
						cnt++;
					}
				}
				targets = CheckAgainstInstructionList(InstructionType.PauseAgent, targets);
				if (targets.Length > 0)
				{
					AddInstruction(InstructionType.PauseAgent, targets);
				}
			}
		}
		
		/////////////////////////////////////////////////////////////////////////////////
		protected void ResumeAgentEvent()
		{
			// Same as StartAgentEvent, queuing Resume.
			if (listViewAgentList.SelectedItems.Count > 0)
			{
				string[] targets = new string[listViewAgentList.SelectedItems.Count];
				int cnt = 0;
				foreach (ListViewItem lvItem in listViewAgentList.SelectedItems)
				{
					TagItem item = (TagItem)lvItem.Tag;
					if (item != null)
					{
						Uri uri = new Uri("dfsSharp.Server.DataCollector.AgentObject", RemotingTypes.UriHelpers.CreateAgentUriInstanceData(AgentTypeToRemotingAgentType(item.Type), lvItem.SubItems[0].Text));
						targets[cnt] = uri.ToString();
						cnt++;
					}
				}
				targets = CheckAgainstInstructionList(InstructionType.ResumeAgent, targets);
				if (targets.Length > 0)
				{
					AddInstruction(InstructionType.ResumeAgent, targets);
				}
			}
		}

		/////////////////////////////////////////////////////////////////////////////////
		protected void RefreshListEvent()
		{
			// Refresh the selected...
			if (listViewAgentList.SelectedItems.Count > 0)
			{
				// With a selection, only those rows' details are fetched again and the row set is
				// kept; without one, the whole list is rebuilt from the server.
				foreach (ListViewItem lvItem in listViewAgentList.SelectedItems)
				{
					TagItem item = (TagItem)lvItem.Tag;
					RefreshObject(item);
				}
			}
			else
			{
				// Refresh entire list.
				AsyncRefreshAgentList();
			}
		}
		
		/////////////////////////////////////////////////////////////////////////////////
		protected void RemoveActionUserEvent()
		{
			// Drops each selected queued action without running it and releases its targets so
			// they can be queued again. The instruction itself stays in m_InstructionList.
			if (listViewActionList.SelectedItems.Count > 0)
			{
				// Remove each selected item, and then remove the instruction from the list.
				foreach (ListViewItem lvItem in listViewActionList.SelectedItems)
				{
					// Every action row carries its Instruction in Tag, set by
					// AddInstructionToList.
					Instruction item = (Instruction)lvItem.Tag;
					switch (item.Type)
					{
						case InstructionType.Deploy:
							foreach (string target in item.Targets)
							{
								// Keys were stored lower-cased, but StringDictionary treats keys
								// case-insensitively, so removing by the original URI text finds
								// the same entry.
								m_DeployList.Remove(target);
							}
							break;
						case InstructionType.Upgrade:
							foreach (string target in item.Targets)
							{
								m_UpgradeList.Remove(target);
							}
							break;
						case InstructionType.Uninstall:
							foreach (string target in item.Targets)
							{
								m_UninstallList.Remove(target);
							}
							break;
						case InstructionType.Purge:
							foreach (string target in item.Targets)
							{
								m_PurgeList.Remove(target);
							}
							break;
						case InstructionType.SetCredentials:
							foreach (string target in item.Targets)
							{
								m_SetCredList.Remove(target);
							}
							break;
						case InstructionType.SetListeningPort:
							foreach (string target in item.Targets)
							{
								m_SetPortList.Remove(target);
							}
							break;
						case InstructionType.SetAppSnapSaveLocation:
							foreach (string target in item.Targets)
							{
								m_SetAppSnapSaveLocList.Remove(target);
							}
							break;
						case InstructionType.StartAgent:
							foreach (string target in item.Targets)
							{
								m_StartAgentList.Remove(target);
							}
							break;
						case InstructionType.StopAgent:
							foreach (string target in item.Targets)
							{
								m_StopAgentList.Remove(target);
							}
							break;
						case InstructionType.RestartAgent:
							foreach (string target in item.Targets)
							{
								m_RestartAgentList.Remove(target);
							}
							break;
						case InstructionType.PauseAgent:
							foreach (string target in item.Targets)
							{
								m_PauseAgentList.Remove(target);
							}
							break;
						case InstructionType.ResumeAgent:
							foreach (string target in item.Targets)
							{
								m_ResumeAgentList.Remove(target);
							}
							break;
					}
					
					// Removes the row from the view once its targets are released.
					listViewActionList.Items.Remove(lvItem);
				}
				
				// Commit or Remove may now be disabled if the list became empty or the selection
				// is gone.
				RefreshActionListButtons();
			}
		}
		
		/////////////////////////////////////////////////////////////////////////////////
		protected ListViewItem GetAgentListViewItemByUri(string sUri)
		{
			// Parses the string and searches by Uri; malformed text throws from the Uri
			// constructor.
			return GetAgentListViewItemByUri(new Uri(sUri));
		}
		
		/////////////////////////////////////////////////////////////////////////////////
		protected ListViewItem GetAgentListViewItemByUri(Uri uri)
		{
			// Finds the agent row for uri by rebuilding each row's URI from its TagItem's type and
			// machine name and comparing lower-cased strings. It returns the first match or null;
			// each call scans every row.
			ListViewItem targetItem = null;
			TagItem item;
			Uri comparisonUri;
			
			// Get the item that corresponds to the uri that changed.  This assumes it is on
			// the same list.
			foreach (ListViewItem lvItem in listViewAgentList.Items)
			{
				item = (TagItem)lvItem.Tag;
				if (item != null)
				{
					// We need to create the comparison string here just like we do when refreshing
					// the list passed on item.Type param.
					comparisonUri = new Uri("dfsSharp.Server.DataCollector.AgentObject", RemotingTypes.UriHelpers.CreateAgentUriInstanceData(AgentTypeToRemotingAgentType(item.Type), item.MachineName));
					// Case-insensitive, matching the lower-cased keys used elsewhere.
					if (comparisonUri.ToString().ToLower() == uri.ToString().ToLower())
					{
						targetItem = lvItem;
						break;
					}
				}
			}
			
			// Null when no row matches, for example after a refresh has removed the agent.
			return targetItem;
		}

		/////////////////////////////////////////////////////////////////////////////////
		protected TagItem GetAgentTagItemByUri(string sUri)
		{
			// Parses the string and searches by Uri.
			return GetAgentTagItemByUri(new Uri(sUri));
		}
		
		/////////////////////////////////////////////////////////////////////////////////
		protected TagItem GetAgentTagItemByUri(Uri uri)
		{
			// Null when no row matches; RefreshObject accepts that and does nothing.
			TagItem item = null;
			ListViewItem lvItem = GetAgentListViewItemByUri(uri);
			
			if (lvItem != null)
			{
				item = (TagItem)lvItem.Tag;
			}
			
			return item;
		}

		/////////////////////////////////////////////////////////////////////////////////
		protected void SetUIComponentsCursor(bool bBusy)
		{
			// Marks the form busy during an agent list refresh: wait cursors, and both list views
			// disabled so rows cannot be selected while they are replaced. AsyncRefreshAgentList
			// sets it, and PopulateAgentList's finally block clears it.
			Cursor = bBusy ? Cursors.WaitCursor : Cursors.Default;
			listViewAgentList.Cursor = bBusy ? Cursors.WaitCursor : Cursors.Default;
			listViewAgentList.Enabled = bBusy ? false : true;
			
			// The action list is also shown busy while the agent list is refreshing.
			listViewActionList.Cursor = bBusy ? Cursors.WaitCursor : Cursors.Default;
			// The action list is disabled too, so no commit or removal runs against a list being
			// rebuilt.
			listViewActionList.Enabled = bBusy ? false : true;
		}

		/////////////////////////////////////////////////////////////////////////////////
		protected void SetActionListBusy(bool bBusy)
		{
			// Changes only the action list cursor; enabled states are left alone.
			listViewActionList.Cursor = bBusy ? Cursors.WaitCursor : Cursors.Default;
		}
		
		/////////////////////////////////////////////////////////////////////////////////
		protected void ProcessActionListCursor(bool bInstructionDone)
		{
			// Adjusts the in-flight instruction count: false when an instruction starts, true when
			// it ends. The form is busy while the count is above zero after the change; for
			// example, two commits give 1 and 2 (busy), then 1 (busy), then 0 (idle).
			bool bBusy = false;
			// The count is shared by every concurrent ExecuteInstruction worker, so it changes
			// only under this lock.
			lock (this)
			{
				if (bInstructionDone == true)
				{
					// Decrement pairs with the increment at the start of ExecuteInstruction.
					m_InstructionsInFlight--;
					if (m_InstructionsInFlight > 0)
						bBusy = true;
				}
				else
				{
					m_InstructionsInFlight++;
					if (m_InstructionsInFlight > 0)
						bBusy = true;
				}
			}
			
			// Refresh the buttons and cursors on the UI thread.
			if (InvokeRequired)
			{
				// Called from worker threads, so the UI update is marshalled to the UI thread; if
				// the form's handle is gone the update is skipped, though the count has still
				// changed.
				if (IsHandleCreated)
				{
					// Invoke is synchronous, so the worker waits until the buttons and cursors are
					// updated.
					Invoke(new ApplyActionListCursorDelegate(ApplyActionListCursor), new object[] { bBusy });
				}
			}
			else
			{
				ApplyActionListCursor(bBusy);
			}
			
		}

		/////////////////////////////////////////////////////////////////////////////////
		private delegate void ApplyActionListCursorDelegate(bool bBusy);

		/////////////////////////////////////////////////////////////////////////////////
		private void ApplyActionListCursor(bool bBusy)
		{
			// Refresh the buttons.
			RefreshAgentListButtons();
			// Both button sets depend on IsActionListBusy, which now sees the updated count.
			RefreshActionListButtons();

			// The whole form shows the wait cursor while any instruction is executing.
			Cursor = bBusy ? Cursors.WaitCursor : Cursors.Default;
			listViewActionList.Cursor = bBusy ? Cursors.WaitCursor : Cursors.Default;
			listViewActionList.Enabled = bBusy ? false : true;
		}

		/////////////////////////////////////////////////////////////////////////////////
		private delegate void RemoveActionListItemDelegate(ListViewItem lvItem);

		/////////////////////////////////////////////////////////////////////////////////
		private void RemoveActionListItem(ListViewItem lvItem)
		{
			// Runs on the UI thread from ExecuteInstructionCallback; the lock is the same one used
			// there while reading the row's Tag.
			lock (this)
			{
				listViewActionList.Items.Remove(lvItem);
			}
			// Refresh the action list buttons.
			RefreshActionListButtons();
		}
		
		/////////////////////////////////////////////////////////////////////////////////
		protected bool IsActionListBusy()
		{
			// Reads the count without the lock; an int read is atomic, so the worst case is a
			// value one step behind.
			return (m_InstructionsInFlight > 0) ? true : false;
		}

		/////////////////////////////////////////////////////////////////////////////////
		protected void RefreshDetail(TagItem item)
		{
			// Starts GetDetailOf for item on a thread-pool thread through the delegate's
			// BeginInvoke; GetDetailCallback collects the result and repaints the row on the UI
			// thread.
			try
			{
				// Call this asynchronously.
				AsyncCallback callback = new AsyncCallback(GetDetailCallback);
				GetDetailDelegate del = new GetDetailDelegate(GetDetailOf);
				// The IAsyncResult is not kept; the callback retrieves the delegate from it
				// instead.
				IAsyncResult ar = del.BeginInvoke(item, callback, null);
			}
			catch (Exception e)
			{
				System.Windows.Forms.MessageBox.Show(string.Format("Error refreshing details for {0}: {1}", item.Name, e.Message), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
		
		/////////////////////////////////////////////////////////////////////////////////
		protected void RefreshObject(TagItem item)
		{
			// Null is ignored, so callers can pass a lookup result that found no row.
			if (item != null)
			{
				RefreshDetail(item);
			}
		}

		/////////////////////////////////////////////////////////////////////////////////
		protected void AsyncRefreshAgentList()
		{
			// Runs RefreshAgentList on a worker; RefreshAgentListCallback then populates the list.
			try
			{
				// Call this asynchronously.
				AsyncCallback callback = new AsyncCallback(RefreshAgentListCallback);
				RefreshAgentListDelegate del = new RefreshAgentListDelegate(RefreshAgentList);
				IAsyncResult ar = del.BeginInvoke(callback, null);
				// The busy state is set after the worker has been started and cleared by
				// PopulateAgentList's finally block, so if BeginInvoke throws the form is never
				// marked busy.
				SetUIComponentsCursor(true);
			}
			catch (Exception e)
			{
				System.Windows.Forms.MessageBox.Show(string.Format("Error async refresh agent list: {0}", e.Message), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
		
		/////////////////////////////////////////////////////////////////////////////////
		protected void AsyncExecuteInstruction(Instruction item, ListViewItem lvItem)
		{
			// Each instruction gets its own worker, so the instructions of one commit run
			// concurrently and may finish in any order.
			try
			{
				// Call this asynchronously.
				AsyncCallback callback = new AsyncCallback(ExecuteInstructionCallback);
				ExecuteInstructionDelegate del = new ExecuteInstructionDelegate(ExecuteInstruction);
				// The row travels with the instruction so the callback knows which row to remove.
				IAsyncResult ar = del.BeginInvoke(item, lvItem, callback, null);
			}
			catch (Exception e)
			{
				System.Windows.Forms.MessageBox.Show(string.Format("Error async executing instruction: {0}", e.Message), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
		
		/////////////////////////////////////////////////////////////////////////////////
		protected void AsyncKickHealthCheck()
		{
			// Health-checks every agent on a worker; KickHealthCheckCallback then refreshes the
			// list.
			try
			{
				// Call this asynchronously.
				AsyncCallback callback = new AsyncCallback(KickHealthCheckCallback);
				KickHealthCheckDelegate del = new KickHealthCheckDelegate(KickHealthCheck);
				IAsyncResult ar = del.BeginInvoke(callback, null);
			}
			catch (Exception e)
			{
				System.Windows.Forms.MessageBox.Show(string.Format("Error async kick health check on agents: {0}", e.Message), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
		
		/////////////////////////////////////////////////////////////////////////////////
		protected void AsyncKickAgentHealthCheck(Uri[] uri)
		{
			// Health-checks the given agents on a worker, sharing the same callback as the
			// all-agents form.
			try
			{
				// Call this asynchronously.
				AsyncCallback callback = new AsyncCallback(KickHealthCheckCallback);
				KickAgentHealthCheckDelegate del = new KickAgentHealthCheckDelegate(KickAgentHealthCheck);
				IAsyncResult ar = del.BeginInvoke(uri, callback, null);
			}
			catch (Exception e)
			{
				System.Windows.Forms.MessageBox.Show(string.Format("Error async kick health check on agents: {0}", e.Message), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
		
		/////////////////////////////////////////////////////////////////////////////////
		protected void GetDetailCallback(IAsyncResult ar)
		{
			// Runs on the thread-pool thread that finished GetDetailOf. EndInvoke returns the
			// updated TagItem, which is repainted on the UI thread.
			try
			{
				// The AsyncResult cast recovers the delegate instance that started the call, which
				// EndInvoke requires.
				GetDetailDelegate del = (GetDetailDelegate)((System.Runtime.Remoting.Messaging.AsyncResult)ar).AsyncDelegate;
				TagItem item = del.EndInvoke(ar);
				PopulateDetailDelegate showDel = new PopulateDetailDelegate(PopulateDetail);
				// A closed form has no handle, and the repaint is skipped.
				if (IsHandleCreated)
				{
					Invoke(showDel, new object[] { item });
				}
			}
			catch (Exception e)
			{
				System.Windows.Forms.MessageBox.Show(string.Format("Error getting details callback: {0}", e.Message), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/////////////////////////////////////////////////////////////////////////////////
		protected void RefreshAgentListCallback(IAsyncResult ar)
		{
			// Runs when RefreshAgentList finishes. Normally the result is handed to
			// PopulateAgentList on the UI thread; when m_bKickHealthCheckAfterAgentListRefresh is
			// set, population is started through BeginInvoke instead and PopulateAgentListCallback
			// then starts a health check.
			try
			{
				// EndInvoke returns the items, or null after an error or with no agents.
				RefreshAgentListDelegate del = (RefreshAgentListDelegate)((System.Runtime.Remoting.Messaging.AsyncResult)ar).AsyncDelegate;
				TagItem[] itemList = del.EndInvoke(ar);

				// If the user desires to do a kick healthcheck after the refresh, chain the task
				// here by populating the list that way after the refresh, and chaining kick at
				// completion of that.
				if (m_bKickHealthCheckAfterAgentListRefresh == true)
				{
					// Chain execution of the list population.
					AsyncCallback showCallback = new AsyncCallback(PopulateAgentListCallback);
					// Chain: populate, then PopulateAgentListCallback kicks a health check, whose
					// callback refreshes the list again.
					PopulateAgentListDelegate showDel = new PopulateAgentListDelegate(PopulateAgentList);
					showDel.BeginInvoke(itemList, showCallback, null);
					
					// Clear the flag.
					m_bKickHealthCheckAfterAgentListRefresh = false;
				}
				else
				{
					// Go ahead and do the whole thing right here and now!
					PopulateAgentListDelegate showDel = new PopulateAgentListDelegate(PopulateAgentList);
					// Invoke blocks this worker until the rows are in place.
					if (IsHandleCreated)
					{
						Invoke(showDel, new object[] { itemList });
					}
				}
			}
			catch (Exception e)
			{
				System.Windows.Forms.MessageBox.Show(string.Format("Error refreshing agent list callback: {0}", e.Message), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
		
		/////////////////////////////////////////////////////////////////////////////////
		protected void ExecuteInstructionCallback(IAsyncResult ar)
		{
			// Runs on the worker that executed the instruction. It releases the instruction's
			// targets from the type's dictionary so the same action can be queued again, then
			// removes the row on the UI thread. The in-flight count was already lowered by
			// ExecuteInstruction.
			try
			{
				// EndInvoke yields the row that ExecuteInstruction returned.
				ExecuteInstructionDelegate del = (ExecuteInstructionDelegate)((System.Runtime.Remoting.Messaging.AsyncResult)ar).AsyncDelegate;
				ListViewItem retLvItem = del.EndInvoke(ar);
				
				// Remove the instruction from the instruction list.
				Instruction item = null;
				lock (this)
				{
					// Tag is read under the same lock that RemoveActionListItem takes on the UI
					// thread.
					item = (Instruction)retLvItem.Tag;
				}
				// Keys are lower-cased to match how AddInstruction stored them.
				foreach(string target in item.Targets)
				{
					string sKey = target.ToLower();
					lock (this)
					{
						if (item.Type == InstructionType.Deploy)
						{
							// Each branch releases the target only from its own type's list.
							m_DeployList.Remove(sKey);
						}
						else if (item.Type == InstructionType.Upgrade)
						{
							m_UpgradeList.Remove(sKey);
						}
						else if (item.Type == InstructionType.Uninstall)
						{
							m_UninstallList.Remove(sKey);
						}
						else if (item.Type == InstructionType.Purge)
						{
							m_PurgeList.Remove(sKey);
						}
						else if (item.Type == InstructionType.SetCredentials)
						{
							m_SetCredList.Remove(sKey);
						}
						else if (item.Type == InstructionType.SetListeningPort)
						{
							m_SetPortList.Remove(sKey);
						}
						else if (item.Type == InstructionType.SetAppSnapSaveLocation)
						{
							m_SetAppSnapSaveLocList.Remove(sKey);
						}
						else if (item.Type == InstructionType.StartAgent)
						{
							m_StartAgentList.Remove(sKey);
						}
						else if (item.Type == InstructionType.StopAgent)
						{
							m_StopAgentList.Remove(sKey);
						}
						else if (item.Type == InstructionType.RestartAgent)
						{
							m_RestartAgentList.Remove(sKey);
						}
						else if (item.Type == InstructionType.PauseAgent)
						{
							m_PauseAgentList.Remove(sKey);
						}
						else if (item.Type == InstructionType.ResumeAgent)
						{
							m_ResumeAgentList.Remove(sKey);
						}
					}
				}

				// Remove the instruction from the view on the UI thread.
				if (IsHandleCreated)
				{
					// The row is removed on the UI thread; with no handle, the targets are
					// released but the row stays.
					Invoke(new RemoveActionListItemDelegate(RemoveActionListItem), new object[] { retLvItem });
				}
			}
			catch (Exception e)
			{
				System.Windows.Forms.MessageBox.Show(string.Format("Error execute instruction callback: {0}", e.Message), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
		
		/////////////////////////////////////////////////////////////////////////////////
		protected void KickHealthCheckCallback(IAsyncResult ar)
		{
			// Shared by both health-check delegates; the return value is not used. The refresh
			// picks up the statuses the server updated during the check.
			try
			{
				// We don't care what the return is, or much which delegate it was.
				AsyncRefreshAgentList();
			}
			catch (Exception e)
			{
				System.Windows.Forms.MessageBox.Show(string.Format("Error kick health check callback: {0}", e.Message), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
        
		/////////////////////////////////////////////////////////////////////////////////
		protected void PopulateAgentListCallback(IAsyncResult ar)
		{
			// Runs after the chained PopulateAgentList finishes on its worker and starts a health
			// check of every agent.
			try
			{
				// Chain the kick healthcheck task to the callback for the list populate.
				AsyncKickHealthCheck();
			}
			catch (Exception e)
			{
				System.Windows.Forms.MessageBox.Show(string.Format("Error populate agent list callback: {0}", e.Message), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
		#endregion

        #region private methods
		/// <summary>
		/// Centres the dialog over its owner, loads icons, builds both context menus, creates every
		/// target dictionary and the sort BitArrays, then starts the first list refresh. The
		/// refresh call sits outside the try, so it runs even when setup failed.
		/// </summary>
		private void AgentMgmtForm_Load(object sender, System.EventArgs e)
		{
			try
			{
				// Center the dialog over its owner window.
				IntPtr handleActive = Win32Api.GetWindow(this.Handle, Win32Api.GW_OWNER);
				// Without an owner window, the desktop is used as the centring reference.
				if (handleActive == IntPtr.Zero)
					handleActive = Win32Api.GetDesktopWindow();
				
				Win32Api.RECT rectHandle = new Win32Api.RECT();
				Win32Api.RECT rectHwndActive = new Win32Api.RECT();
				Win32Api.RECT rectHwndDlg = new Win32Api.RECT();
				// GetWindowRect returns screen coordinates of the edges, not width and height.
				Win32Api.GetWindowRect(handleActive, ref rectHwndActive);
				Win32Api.GetWindowRect(Handle, ref rectHwndDlg);
				
				// These calculations where we call CopyRect are needed
				// to preserve the width and height (due to the semanics
				// of GetWindowRect();
				Win32Api.CopyRect(ref rectHandle, ref rectHwndActive);
				
				// Moves the dialog rectangle to the origin so right and bottom become its width
				// and height.
				Win32Api.OffsetRect(ref rectHwndDlg, -rectHwndDlg.left, -rectHwndDlg.top);
				// Moves a copy of the owner rectangle to the origin so its right and bottom are
				// the owner's size.
				Win32Api.OffsetRect(ref rectHandle, -rectHandle.left, -rectHandle.top);
				// Subtracting the dialog size leaves right = ownerWidth - dialogWidth and bottom =
				// ownerHeight - dialogHeight, the total slack on each axis.
				Win32Api.OffsetRect(ref rectHandle, -rectHwndDlg.right, -rectHwndDlg.bottom);
				
				// Half the slack is added to the owner's origin. For an owner at (100, 50) sized
				// 800 x 600 and this 832 x 600 dialog, right is -32 and bottom is 0, giving Left
				// 84 and Top 50.
				Left = rectHwndActive.left + rectHandle.right / 2;
				Top = rectHwndActive.top + rectHandle.bottom / 2;
				

                // Load the image lists with our images
				ResourceManager resourceManager = new ResourceManager("dfsSharpClient.Icons", Assembly.GetExecutingAssembly());
				
				// App Icon
				System.IO.Stream icoFile = Assembly.GetExecutingAssembly().GetManifestResourceStream("dfsSharpClient.res.DfsApp2.ico");
				// The stream is the application icon embedded in the assembly; a missing resource
				// gives a null stream and the Icon constructor throws into the handler below.
				System.Drawing.Icon appIcon = new System.Drawing.Icon(icoFile);
				Icon = appIcon;
				// The order of these adds defines the indices GetImageIndex returns: 0
				// application, 1 entire network, through 11 DFS link.
				imageListObjectSmall.Images.Add(appIcon);
				imageListObjectSmall.Images.Add((Icon)resourceManager.GetObject("Icon.EntireNetwork"));
				imageListObjectSmall.Images.Add((Icon)resourceManager.GetObject("Icon.WindowsNetwork"));
				imageListObjectSmall.Images.Add((Icon)resourceManager.GetObject("Icon.Domain"));
				imageListObjectSmall.Images.Add((Icon)resourceManager.GetObject("Icon.Machine"));
				imageListObjectSmall.Images.Add((Icon)resourceManager.GetObject("Icon.Share"));
				imageListObjectSmall.Images.Add((Icon)resourceManager.GetObject("Icon.Export"));
				imageListObjectSmall.Images.Add((Icon)resourceManager.GetObject("Icon.Directory"));
				imageListObjectSmall.Images.Add((Icon)resourceManager.GetObject("Icon.UserGroup"));
				imageListObjectSmall.Images.Add((Icon)resourceManager.GetObject("Icon.User"));
				imageListObjectSmall.Images.Add((Icon)resourceManager.GetObject("Icon.DfsRoot"));
				imageListObjectSmall.Images.Add((Icon)resourceManager.GetObject("Icon.DfsLink"));
				// Indices 12 to 14 are filled with the application icon.
				imageListObjectSmall.Images.Add(appIcon);
				imageListObjectSmall.Images.Add(appIcon);
				imageListObjectSmall.Images.Add(appIcon);
				
				// The large list repeats the same order so both views use the same index.
				imageListObjectBig.Images.Add(appIcon);
				imageListObjectBig.Images.Add((Icon)resourceManager.GetObject("Icon.EntireNetwork"));
				imageListObjectBig.Images.Add((Icon)resourceManager.GetObject("Icon.WindowsNetwork"));
				imageListObjectBig.Images.Add((Icon)resourceManager.GetObject("Icon.Domain"));
				imageListObjectBig.Images.Add((Icon)resourceManager.GetObject("Icon.Machine"));
				imageListObjectBig.Images.Add((Icon)resourceManager.GetObject("Icon.Share"));
				imageListObjectBig.Images.Add((Icon)resourceManager.GetObject("Icon.Export"));
				imageListObjectBig.Images.Add((Icon)resourceManager.GetObject("Icon.Directory"));
				imageListObjectBig.Images.Add((Icon)resourceManager.GetObject("Icon.UserGroup"));
				imageListObjectBig.Images.Add((Icon)resourceManager.GetObject("Icon.User"));
				imageListObjectBig.Images.Add((Icon)resourceManager.GetObject("Icon.DfsRoot"));
				imageListObjectBig.Images.Add((Icon)resourceManager.GetObject("Icon.DfsLink"));
				imageListObjectBig.Images.Add(appIcon);
				imageListObjectBig.Images.Add(appIcon);
				imageListObjectBig.Images.Add(appIcon);

				// Button images loaded from three embedded icon files.
				icoFile = Assembly.GetExecutingAssembly().GetManifestResourceStream("dfsSharpClient.res.Agent.ico");
				imageListButtons.Images.Add(new System.Drawing.Icon(icoFile));
				icoFile = Assembly.GetExecutingAssembly().GetManifestResourceStream("dfsSharpClient.res.Check.ico");
				imageListButtons.Images.Add(new System.Drawing.Icon(icoFile));
				icoFile = Assembly.GetExecutingAssembly().GetManifestResourceStream("dfsSharpClient.res.Cross.ico");
				imageListButtons.Images.Add(new System.Drawing.Icon(icoFile));

                                
				// Create the associated contect menus
				listViewAgentList.ContextMenu = new ContextMenu();
				// The popup handler enables and disables items by searching their captions,
				// including the & accelerator characters, so changing a caption here needs the
				// same change in listViewAgentList_ContextMenuPopup.
				listViewAgentList.ContextMenu.Popup += new EventHandler(this.listViewAgentList_ContextMenuPopup);
				// Each item calls the same *UserEvent or *Event method as its button, where one
				// exists.
				listViewAgentList.ContextMenu.MenuItems.Add(new MenuItem("&Upgrade", new System.EventHandler(this.listViewAgentList_ContextMenuUpgrade)));
				listViewAgentList.ContextMenu.MenuItems.Add(new MenuItem("U&ninstall", new System.EventHandler(this.listViewAgentList_ContextMenuUninstall)));
				listViewAgentList.ContextMenu.MenuItems.Add(new MenuItem("Pur&ge", new System.EventHandler(this.listViewAgentList_ContextMenuPurge)));
				listViewAgentList.ContextMenu.MenuItems.Add(new MenuItem("Set &Credentials", new System.EventHandler(this.listViewAgentList_ContextMenuSetCred)));
				listViewAgentList.ContextMenu.MenuItems.Add(new MenuItem("Set &Port", new System.EventHandler(this.listViewAgentList_ContextMenuSetPort)));
				listViewAgentList.ContextMenu.MenuItems.Add(new MenuItem("Set Sa&ve Location", new System.EventHandler(this.listViewAgentList_ContextMenuSetSaveLoc)));
				// A caption of "-" creates a separator.
				listViewAgentList.ContextMenu.MenuItems.Add(new MenuItem("-"));
                listViewAgentList.ContextMenu.MenuItems.Add(new MenuItem("&Start Agent", new System.EventHandler(this.listViewAgentList_ContextMenuStartAgent)));
                listViewAgentList.ContextMenu.MenuItems.Add(new MenuItem("S&top Agent", new System.EventHandler(this.listViewAgentList_ContextMenuStopAgent)));
                listViewAgentList.ContextMenu.MenuItems.Add(new MenuItem("&Restart Agent", new System.EventHandler(this.listViewAgentList_ContextMenuRestartAgent)));
                listViewAgentList.ContextMenu.MenuItems.Add(new MenuItem("P&ause Agent", new System.EventHandler(this.listViewAgentList_ContextMenuPauseAgent)));
                listViewAgentList.ContextMenu.MenuItems.Add(new MenuItem("R&esume Agent", new System.EventHandler(this.listViewAgentList_ContextMenuResumeAgent)));
                listViewAgentList.ContextMenu.MenuItems.Add(new MenuItem("-"));
                listViewAgentList.ContextMenu.MenuItems.Add(new MenuItem("Re&fresh", new System.EventHandler(this.listViewAgentList_ContextMenuRefresh)));
			
				listViewActionList.ContextMenu = new ContextMenu();
				listViewActionList.ContextMenu.Popup += new EventHandler(this.listViewActionList_ContextMenuPopup);
				listViewActionList.ContextMenu.MenuItems.Add(new MenuItem("&Remove", new System.EventHandler(this.listViewActionList_ContextMenuRemove)));
	
				// Store a reference to the dialog in the list views we use.
				listViewAgentList.Tag = this;
				// Both comparers find the form through their list view's Tag, so this must be set
				// before any column click.
				listViewActionList.Tag = this;

				// Creat the containers.
				m_InstructionList = new ArrayList();
				// All dictionaries must exist before the refresh below, since PopulateAgentList
				// clears m_CurrentAgentList.
				m_DeployList = new StringDictionary();
				m_UpgradeList = new StringDictionary();
				m_UninstallList = new StringDictionary();
				m_PurgeList = new StringDictionary();
				m_SetCredList = new StringDictionary();
				m_SetPortList = new StringDictionary();
				m_SetAppSnapSaveLocList = new StringDictionary();
				// Rebuilt by every PopulateAgentList with the lower-cased URIs of the listed
				// agents.
				m_CurrentAgentList = new StringDictionary();
				m_StartAgentList = new StringDictionary();
				m_StopAgentList = new StringDictionary();
				m_RestartAgentList = new StringDictionary();
				m_PauseAgentList = new StringDictionary();
				m_ResumeAgentList = new StringDictionary();
				// One direction bit per column, all false; the first click on a column sets its
				// bit.
				m_AgentListColumnHeaderSort = new BitArray(listViewAgentList.Columns.Count, false);
				m_ActionListColumnHeaderSort = new BitArray(listViewActionList.Columns.Count, false);
			
				// Setup the initial buttons
				RefreshAgentListButtons();
				RefreshActionListButtons();
			}
			catch (Exception ex)
			{
				System.Windows.Forms.MessageBox.Show(string.Format("Error loading Agent Management dialog: {0}", ex.Message), "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				// Setting DialogResult on a modal form closes it after the error message.
				DialogResult = DialogResult.Cancel;
			}
			
			// Kick off the population of the agent list.
			AsyncRefreshAgentList();
		}
		
		/// <summary>
		/// Activation needs no handling.
		/// </summary>
		private void AgentMgmtForm_Activate(object sender, System.EventArgs e)
		{
		}
        
		/// <summary>
		/// Help is shown for the topic id set in the constructor.
		/// </summary>
		private void AgentMgmtForm_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// F1 shows the help topic of this dialog.
			if (e.KeyCode == Keys.F1)
			{
				// The topic id is the value assigned in the constructor.
				ShowHelp(HelpTopicID);
			}
		}
		
		private void listViewActionList_Click(object sender, System.EventArgs e)
		{
		}
		
		/// <summary>
		/// Selection changes in the action list only affect the Remove Action button.
		/// </summary>
		private void listViewActionList_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Update the button states.
			RefreshActionListButtons();
		}
		
		private void listViewAgentList_Click(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Selection changes re-evaluate which agent buttons apply to the selected rows.
		/// </summary>
		private void listViewAgentList_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Update the button states.
			RefreshAgentListButtons();
		}
		
		/// <summary>
		/// Opens the deploy dialog and queues a separate Deploy instruction for each agent kind
		/// chosen, each with its own listening port, over the same machines.
		/// </summary>
		private void buttonDeploy_Click(object sender, System.EventArgs e)
		{
			// AgentType - Deploy agents to machines. (Monitoring or Replication)
			AgentDeployForm agentDeployForm = new AgentDeployForm();
			// The dialog receives the server name from the remoting client.
			agentDeployForm.ServerName = m_RemotingClient.ServerName;
			if (agentDeployForm.ShowDialog(this) == DialogResult.OK)
			{
				// Deploy Monitoring Agent?
				if (agentDeployForm.DeployMonitoringAgent == true)
				{
					// The dialog's Targets is a dictionary keyed by machine URI text; each key
					// becomes an agent URI of the chosen kind.
					string[] targets = new string[agentDeployForm.Targets.Count];
					int cnt = 0;
					foreach(DictionaryEntry de in agentDeployForm.Targets)
					{
						// Only the machine URI's instance data is reused to build the agent URI.
						Uri targetMachineUri = new Uri(de.Key.ToString());
						// Built the same way as the URIs in m_CurrentAgentList, so the conflict
						// check can find existing monitoring agents.
						Uri uri = new Uri("dfsSharp.Server.DataCollector.AgentObject", RemotingTypes.UriHelpers.CreateAgentUriInstanceData(AgentTypeToRemotingAgentType(AgentType.MonitoringAgent), targetMachineUri.InstanceData));
						targets[cnt] = uri.ToString();
						cnt++;
					}
					
					// Parameters are [username, password, port], the layout ExecuteInstruction's
					// Deploy branch expects.
					string[] param = new string[3];
					param[0] = agentDeployForm.Username;
					param[1] = agentDeployForm.Password;
					param[2] = agentDeployForm.MonitoringAgentListeningPort.ToString();
					// Machines that already have an agent of this kind, or a queued deploy of it,
					// are dropped with a warning.
					targets = CheckAgainstInstructionList(InstructionType.Deploy, targets);
					if (targets.Length > 0)
					{
						AddInstruction(InstructionType.Deploy, targets, param);
					}
				}
				
				// Deploy Replication Agent?
				if (agentDeployForm.DeployReplicationAgent == true)
				{
					// Replication deploys use their own URIs, so a machine may receive both kinds
					// in one pass.
					string[] targets = new string[agentDeployForm.Targets.Count];
					int cnt = 0;
					foreach(DictionaryEntry de in agentDeployForm.Targets)
					{
						Uri targetMachineUri = new Uri(de.Key.ToString());
						Uri uri = new Uri("dfsSharp.Server.DataCollector.AgentObject", RemotingTypes.UriHelpers.CreateAgentUriInstanceData(AgentTypeToRemotingAgentType(AgentType.ReplicationAgent), targetMachineUri.InstanceData));
						targets[cnt] = uri.ToString();
						cnt++;
					}
					
					string[] param = new string[3];
					param[0] = agentDeployForm.Username;
					param[1] = agentDeployForm.Password;
					param[2] = agentDeployForm.ReplicationAgentListeningPort.ToString();
					targets = CheckAgainstInstructionList(InstructionType.Deploy, targets);
					if (targets.Length > 0)
					{
						AddInstruction(InstructionType.Deploy, targets, param);
					}
				}
			}
		}
		
		private void buttonUpgrade_Click(object sender, System.EventArgs e)
		{
			UpgradeAgentUserEvent();
		}
		
		private void buttonUninstall_Click(object sender, System.EventArgs e)
		{
			UninstallAgentUserEvent();
		}
		
		private void buttonPurge_Click(object sender, System.EventArgs e)
		{
			PurgeAgentUserEvent();
		}
		
		private void buttonSetCred_Click(object sender, System.EventArgs e)
		{
			SetCredUserEvent();
		}
		
		private void buttonSetPort_Click(object sender, System.EventArgs e)
		{
			SetPortUserEvent();
		}

		private void buttonSetSaveLoc_Click(object sender, System.EventArgs e)
		{
			SetAppSnapSaveLocUserEvent();
		}

		private void buttonRefresh_Click(object sender, System.EventArgs e)
		{
			RefreshListEvent();
		}
	
		private void buttonKickHealthCheck_Click(object sender, System.EventArgs e)
		{
			KickHealthCheckUserEvent();
		}
		
		private void buttonRemoveAction_Click(object sender, System.EventArgs e)
		{
			RemoveActionUserEvent();
		}
		
		/// <summary>
		/// Starts every queued row at once, each on its own worker; rows stay visible until their
		/// callback removes them.
		/// </summary>
		private void buttonCommit_Click(object sender, System.EventArgs e)
		{
			// An empty queue does nothing.
			if (listViewActionList.Items.Count > 0)
			{
				foreach (ListViewItem lvItem in listViewActionList.Items)
				{
					Instruction item = (Instruction)lvItem.Tag;
					if (item != null)
					{
						// Rows without an Instruction in Tag are skipped.
						AsyncExecuteInstruction(item, lvItem);
					}
				}
			}
		}

		/// <summary>
		/// Toggles the clicked column's direction bit, then sorts with a comparer for that column.
		/// </summary>
		private void listViewAgentList_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e)
		{
            // Change the m_AgentListColumnHeaderSort before sorting because the
            // comparer uses it.
			m_AgentListColumnHeaderSort[e.Column] = !m_AgentListColumnHeaderSort[e.Column];
            // The comparer reads the bit during Sort, so the toggle above must come first. For
            // example, the first click on column 7 sets its bit and sorts the port text with the
            // flag set.
            listViewAgentList.ListViewItemSorter = new AgentListItemComparer(e.Column);
			// Assigning ListViewItemSorter already triggers a sort; this call sorts again with the
			// same comparer.
			listViewAgentList.Sort();
		}

		/// <summary>
		/// Same toggle-then-sort sequence for the action list.
		/// </summary>
		private void listViewActionList_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e)
		{
            // Change the m_ActionListColumnHeaderSort before sorting because the
            // comparer uses it.
			m_ActionListColumnHeaderSort[e.Column] = !m_ActionListColumnHeaderSort[e.Column];
            // The action list comparer tolerates rows with fewer subitems than the clicked column.
            listViewActionList.ListViewItemSorter = new ActionListItemComparer(e.Column);
			listViewActionList.Sort();
		}
		
		/////////////////////////////////////////////////////////////////////////////////
		private void listViewAgentList_ContextMenuPopup(object sender, System.EventArgs e)
		{
			// Determine which items need to be grayed out or enabled.
			// Each flag marks its menu item to be grayed out.
			bool bDisableUpgrade = false;
			// Each flag disables its menu item. Flags accumulate over the whole selection, mixing
			// agent type rules with status rules. For example, one running monitoring agent
			// disables Upgrade, Uninstall, Start and Resume, leaving Stop, Restart, Pause, the Set
			// items and Refresh enabled.
			bool bDisableUninstall = false;
			bool bDisablePurge = false;
			bool bDisableSetCredentials = false;
			bool bDisableStart = false;
			bool bDisableStop = false;
			bool bDisablePause = false;
			bool bDisableResume = false;
			bool bDisableSetSaveLoc = false;
			bool bRefreshOnly = false;

			// While instructions are executing, only Refresh stays usable.
			if (IsActionListBusy())
			{
				bRefreshOnly = true;
			}
			else if (listViewAgentList.SelectedItems.Count > 0)
			{
				// Determine what the state is based on the selected items.
				foreach (ListViewItem item in listViewAgentList.SelectedItems)
				{
					TagItem tag = (TagItem)item.Tag;
					// The server row blocks upgrade, uninstall, purge and every control action
					// except start.
					if (tag.Type == AgentType.PrimaryServer)
					{
						bDisableUpgrade = true;
						bDisableUninstall = true;
						bDisablePurge = true;
						bDisableStop = true;
						bDisablePause = true;
						bDisableResume = true;
					}
					// Monitoring agents cannot be upgraded or uninstalled from this menu.
					if (tag.Type == AgentType.MonitoringAgent)
					{
						bDisableUpgrade = true;
						bDisableUninstall = true;
					}
					// Replication agents have no save location, and accept credentials only on the
					// NT and RA platform identifiers.
					if (tag.Type == AgentType.ReplicationAgent)
					{
						bDisableSetSaveLoc = true;
						// Not allowed on NetApp, NT4, Solaris.
						if ( (tag.PlatformType != PlatformType.PlatformIdNT) &&
							 (tag.PlatformType != PlatformType.PlatformIdRA) )
						{
							bDisableSetCredentials = true;
						}
					}
					// Status decides which control actions make sense; for example a paused agent
					// can be stopped or resumed but not started or paused again.
					switch (tag.StatusCode)
					{
						case AgentStatus.NotStarted:
                            bDisableStop = true;
                            bDisablePause = true;
							bDisableResume = true;
							break;
						case AgentStatus.NotResponding:
                            bDisablePause = true;
							bDisableResume = true;
							break;
						case AgentStatus.Running:
                            bDisableStart = true;
							bDisableResume = true;
							break;
						case AgentStatus.Paused:
                            bDisableStart = true;
							bDisablePause = true;
							break;
						// Unknown, ManagementOperationInProcess and any other value disable all
						// four control actions.
						case AgentStatus.Unknown:
						default:
                            bDisableStart = true;
                            bDisableStop = true;
							bDisablePause = true;
							bDisableResume = true;
							break;
					}
				}
			}
			else
			{
				// No agents selected - only the Refresh can be enabled...  It may
				// be enabled already so don't need to do anything.
				bRefreshOnly = true;
			}
			
			// In refresh-only mode items are only disabled here, so Refresh keeps whatever state
			// it already had.
			if (bRefreshOnly == true)
			{
				foreach (MenuItem menuItem in listViewAgentList.ContextMenu.MenuItems)
				{
					// Captions are matched by substring including their & characters.
					if ( (menuItem.Text.IndexOf("Re&fresh") < 0) &&
						 (menuItem.Text.IndexOf("&Kick Healthcheck") < 0) )
					{
						menuItem.Enabled = false;
					}
				}
			}
			else
			{
				// Otherwise every item is either disabled by a flag or explicitly re-enabled, so
				// states from an earlier popup do not carry over.
				foreach (MenuItem menuItem in listViewAgentList.ContextMenu.MenuItems)
				{
					// "Upgrade" matches only the &Upgrade item.
					if ( (bDisableUpgrade == true) && (menuItem.Text.IndexOf("Upgrade") >= 0) )
					{
						menuItem.Enabled = false;
					}
					else if ( (bDisableUninstall == true) && (menuItem.Text.IndexOf("U&ninstall") >= 0) )
					{
						menuItem.Enabled = false;
					}
					else if ( (bDisablePurge == true) && (menuItem.Text.IndexOf("Pur&ge") >= 0) )
					{
						menuItem.Enabled = false;
					}
                    else if ((bDisableStart == true) && (menuItem.Text.IndexOf("&Start") >= 0))
                    {
                        menuItem.Enabled = false;
                    }
                    else if ((bDisableStop == true) && ((menuItem.Text.IndexOf("S&top") >= 0) ||
													menuItem.Text.IndexOf("Restart") >= 0))
                    {
                        // The stop flag also disables Restart, since a restart begins with a
                        // shutdown.
                        menuItem.Enabled = false;
                    }
                    else if ((bDisablePause == true) && (menuItem.Text.IndexOf("P&ause") >= 0))
                    {
                        menuItem.Enabled = false;
                    }
                    else if ((bDisableResume == true) && (menuItem.Text.IndexOf("R&esume") >= 0))
                    {
                        menuItem.Enabled = false;
                    }
                    else if ( (bDisableSetCredentials == true) && (menuItem.Text.IndexOf("Set &Credentials") >= 0) )
					{
						menuItem.Enabled = false;
					}
					else if ( (bDisableSetSaveLoc == true) && (menuItem.Text.IndexOf("Sa&ve Location") >= 0) )
					{
						menuItem.Enabled = false;
					}
					else
					{
						// Separators and items without a raised flag are enabled.
						menuItem.Enabled = true;
					}
				}
			}
		}

		/////////////////////////////////////////////////////////////////////////////////
		private void listViewActionList_ContextMenuPopup(object sender, System.EventArgs e)
		{
			// While instructions are executing, every action list menu item is disabled.
			bool bBusy = (IsActionListBusy() == true) ? true : false;

			foreach (MenuItem menuItem in listViewActionList.ContextMenu.MenuItems)
			{
				if (bBusy)
				{
					menuItem.Enabled = false;
				}
				else if (menuItem.Text.IndexOf("Remove") >= 0)
				{
					// Remove needs at least one selected row.
					menuItem.Enabled = (listViewActionList.SelectedItems.Count > 0) ? true : false;
				}
				else
				{
					menuItem.Enabled = true;
				}
			}
		}
		
		/////////////////////////////////////////////////////////////////////////////////
		private void listViewAgentList_ContextMenuUpgrade(object sender, System.EventArgs e)
		{
			UpgradeAgentUserEvent();
		}
		
		/////////////////////////////////////////////////////////////////////////////////
		private void listViewAgentList_ContextMenuUninstall(object sender, System.EventArgs e)
		{
			UninstallAgentUserEvent();
		}

		/////////////////////////////////////////////////////////////////////////////////
		private void listViewAgentList_ContextMenuPurge(object sender, System.EventArgs e)
		{
			PurgeAgentUserEvent();
		}
		
		/////////////////////////////////////////////////////////////////////////////////
		private void listViewAgentList_ContextMenuSetCred(object sender, System.EventArgs e)
		{
			SetCredUserEvent();
		}
		
		/////////////////////////////////////////////////////////////////////////////////
		private void listViewAgentList_ContextMenuSetPort(object sender, System.EventArgs e)
		{
			SetPortUserEvent();
		}

		/////////////////////////////////////////////////////////////////////////////////
		private void listViewAgentList_ContextMenuSetSaveLoc(object sender, System.EventArgs e)
		{
			SetAppSnapSaveLocUserEvent();
		}
		
		/////////////////////////////////////////////////////////////////////////////////
		private void listViewAgentList_ContextMenuKickHealthCheck(object sender, System.EventArgs e)
		{
			KickHealthCheckUserEvent();
		}

        /////////////////////////////////////////////////////////////////////////////////
        private void listViewAgentList_ContextMenuStartAgent(object sender, System.EventArgs e)
        {
            StartAgentEvent();
        }

        /////////////////////////////////////////////////////////////////////////////////
        private void listViewAgentList_ContextMenuStopAgent(object sender, System.EventArgs e)
        {
            StopAgentEvent();
        }

        /////////////////////////////////////////////////////////////////////////////////
        private void listViewAgentList_ContextMenuRestartAgent(object sender, System.EventArgs e)
        {
            RestartAgentEvent();
        }

        /////////////////////////////////////////////////////////////////////////////////
        private void listViewAgentList_ContextMenuPauseAgent(object sender, System.EventArgs e)
        {
            PauseAgentEvent();
        }

        /////////////////////////////////////////////////////////////////////////////////
        private void listViewAgentList_ContextMenuResumeAgent(object sender, System.EventArgs e)
        {
            ResumeAgentEvent();
        }

        /////////////////////////////////////////////////////////////////////////////////
        private void listViewAgentList_ContextMenuRefresh(object sender, System.EventArgs e)
        {
            RefreshListEvent();
        }

		/////////////////////////////////////////////////////////////////////////////////
		private void listViewActionList_ContextMenuRemove(object sender, System.EventArgs e)
		{
			RemoveActionUserEvent();
		}

        #endregion

		// Our Member Variables
		#region private members

		#region Windows Form controls
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ImageList imageListObjectSmall;
		private System.Windows.Forms.ImageList imageListObjectBig;
		private System.Windows.Forms.ImageList imageListButtons;
        private System.Windows.Forms.Panel panelTop;
        private System.Windows.Forms.Splitter splitter1;
        private System.Windows.Forms.Panel panelBottom;
        /// <summary>
        /// Its Tag holds this form for AgentListItemComparer; each row's Tag holds a TagItem.
        /// </summary>
        private System.Windows.Forms.ListView listViewAgentList;
        /// <summary>
        /// Its Tag holds this form for ActionListItemComparer; each row's Tag holds an Instruction.
        /// </summary>
        private System.Windows.Forms.ListView listViewActionList;
		private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Button buttonDeploy;
		private System.Windows.Forms.Button buttonUpgrade;
		private System.Windows.Forms.Button buttonUninstall;
		private System.Windows.Forms.Button buttonPurge;
		private System.Windows.Forms.Button buttonSetCred;
        private System.Windows.Forms.Button buttonSetPort;
		private System.Windows.Forms.Button buttonSetSaveLoc;
		private System.Windows.Forms.Button buttonRefresh;
		private System.Windows.Forms.Button buttonCommit;
		private System.Windows.Forms.Button buttonRemoveAction;
		
		// Headers for the listview columns for the AgentList and ActionList.
		private System.Windows.Forms.ColumnHeader columnHeaderMachine;
		private System.Windows.Forms.ColumnHeader columnHeaderType;
		private System.Windows.Forms.ColumnHeader columnHeaderStatus;
        private System.Windows.Forms.ColumnHeader columnHeaderVersion;
		private System.Windows.Forms.ColumnHeader columnHeaderDeployedOn;
        private System.Windows.Forms.ColumnHeader columnHeaderPort;
        private System.Windows.Forms.ColumnHeader columnHeaderDeployedBy;
		private System.Windows.Forms.ColumnHeader columnHeaderAction;
		private System.Windows.Forms.ColumnHeader columnHeaderTarget;
		private System.Windows.Forms.ColumnHeader columnHeaderParam;
		
		private System.Windows.Forms.ColumnHeader columnHeaderPlatform;
		private System.Windows.Forms.ColumnHeader columnHeaderServerName;
		private System.Windows.Forms.ColumnHeader columnHeaderSaveLoc;
		#endregion
		
		#region Local Member Variables

		/// <summary>
		/// Every Instruction ever queued, in order; AddInstruction uses the index Add returns to
		/// build the action row.
		/// </summary>
		private System.Collections.ArrayList m_InstructionList;
		/// <summary>
		/// One dictionary per action type, keyed by lower-cased agent URI with the original text as
		/// value. A key marks that target as queued for that action; AddInstruction adds it, and it
		/// is released by ExecuteInstructionCallback or RemoveActionUserEvent.
		/// </summary>
		private System.Collections.Specialized.StringDictionary m_DeployList;
		private System.Collections.Specialized.StringDictionary m_UpgradeList;
		private System.Collections.Specialized.StringDictionary m_UninstallList;
		private System.Collections.Specialized.StringDictionary m_PurgeList;
		private System.Collections.Specialized.StringDictionary m_SetCredList;
		private System.Collections.Specialized.StringDictionary m_SetPortList;
		private System.Collections.Specialized.StringDictionary m_SetAppSnapSaveLocList;
		/// <summary>
		/// Agents shown by the last PopulateAgentList, keyed the same way; used only to refuse
		/// deploys to machines that already have an agent.
		/// </summary>
		private System.Collections.Specialized.StringDictionary m_CurrentAgentList;
		/// <summary>
		/// The five control-action dictionaries are checked together, so one agent can have at most
		/// one control action queued.
		/// </summary>
		private System.Collections.Specialized.StringDictionary m_StartAgentList;
        private System.Collections.Specialized.StringDictionary m_StopAgentList;
        private System.Collections.Specialized.StringDictionary m_RestartAgentList;
        private System.Collections.Specialized.StringDictionary m_PauseAgentList;
        private System.Collections.Specialized.StringDictionary m_ResumeAgentList;
		
		/// <summary>
		/// Sort direction bits, one per column, toggled on column click and read by the comparers
		/// through AgentListColumnHeaderSort and ActionListColumnHeaderSort.
		/// </summary>
		private System.Collections.BitArray m_AgentListColumnHeaderSort;
		private System.Collections.BitArray m_ActionListColumnHeaderSort;

		// Remoting client through which we obtain the object references.
		private ObjectFactoryClient m_RemotingClient;
		// Function supplied by the managed code wrapper to format the
		// AllaTor error codes.
		public FormatAllaTorMessageDelegate FormatAllaTorMessageFunction;

		// This is a flag that if set causes PopulateAgentListCallback to then trigger 
		// KickHealthCheck whenever the list is done being populated.
		private bool m_bKickHealthCheckAfterAgentListRefresh = false;
		// This is a counter used (under a lock) while the action
		// list has instructions being worked on - used to ensure minimal
		// interruption to the user while allowing multiple agents in the actionlist.
		private int m_InstructionsInFlight;
		#endregion

		#endregion

	}
}
