/*
 * Main MDI window of a server browser and remote-console tool: it keeps game servers in an XML
 * document, shows them in a filtered tree, and queries the selected one through a single shared
 * RconListner. The document is read from cfg/rconCfg.xml in the constructor and written back in
 * Form1_Closing. Tree nodes' Tags point at the document's server elements, so menu handlers edit
 * the document and then call RefreshTree to rebuild the view. Selecting or refreshing a server
 * retargets the listener with Create and sends getStatus and getInfo; replies come back through
 * CODDataRec into ParseIncomingData, which either copies server variables onto the matching
 * element or fills the player list. Each child window (connection, query, match mode) opens as an
 * MDI child with its own tab in tabControl1, and tab positions are used as indexes into
 * MdiChildren.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Net.Sockets;
using System.Text;
using System.Xml;
using System.IO;
using SyreZo;
using System.Diagnostics;


namespace SyreZo
{
	public class Form1 : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem menuItem3;
		private System.Windows.Forms.MenuItem menuItem5;
		private System.Windows.Forms.Panel panel1;


		private System.Windows.Forms.ListView listView1;
		private System.Windows.Forms.TreeView treeView1;


		private System.Windows.Forms.Splitter splitter1;
        public System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.Splitter splitterRight;
		private System.Windows.Forms.Splitter splitter2;
		private System.Windows.Forms.MenuItem mnNewFavorite;
		private CoDServerData mServerData;
		/// <summary>
		/// In-memory document whose root holds "server" elements (an "address" attribute in
		/// "host:port" form plus copied server variables) and a "player" element with per-game
		/// settings; tree node Tags reference these elements directly.
		/// </summary>
		private XmlDocument mFavoritesDoc;
		private System.Windows.Forms.ContextMenu contextMenuTree;
		private System.Windows.Forms.MenuItem menuItemRcon;
		private System.Windows.Forms.MenuItem menuItemPlay;
		private System.Windows.Forms.MenuItem menuItem4;
		private System.Windows.Forms.MenuItem mnPlayerSettings;
		/// <summary>
		/// Passing this delegate to Invoke runs RefreshTree on the thread that owns the form's
		/// window handle, which lets UpdateTreeViewElement rebuild the tree from inside the
		/// listener's data event.
		/// </summary>
		public DelegateRefreshTree m_DelegateRefreshTree;


		private TabPage tabPage1;
		private TabPage tabPage2;
		private TabPage tabPage3;
		private TabPage tabPage4;
		private TabPage tabPage5;
		private TabPage tabPage6;
		private TabControl tabFilter;
		private MenuItem mnDeleteServer;
		private MenuItem mnRefreshServer;
		private MenuItem mnRemFromFav;
		private MenuItem mnAddToFavorite;
		private MenuItem mnNewQuery;
		private MenuItem mnMatchMode;
        private MenuItem mnForceConnect;
        private MenuItem menuItem6;
        private MenuItem menuItem7;
        /// <summary>
        /// Holds one of "*", "SD", "TDM", "HQ", "OTHER" or "FAV", set from the tabFilter tab index
        /// and read by PassingFilter on every RefreshTree.
        /// </summary>
        private String mFavFilter;
        private MenuItem mnQueryCod2;
        private MenuItem mnPlayerSettingsCOD2;
        /// <summary>
        /// Passed by reference to CoDDataParser.BufferData for each incoming packet, so whatever
        /// that call leaves in it carries over to the next packet.
        /// </summary>
        private string mCommandBuffer;
        private MenuItem menuItem8;
        private MenuItem mnAbout;
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// One listener serves every server: Create retargets it, Send goes to the current target,
        /// and its mCurrentAddress is how replies are matched back to a document element.
        /// </summary>
        private RconListner mListner;

		/// <summary>
		/// The order matters: the listener is subscribed first, an empty root element is created so
		/// the document is usable even when no file exists, the columns are added, and only then is
		/// the file loaded and the tree built.
		/// </summary>
		public Form1()
		{
			InitializeComponent();
            mListner = new RconListner();
            mListner.OnCODDataRecieved += new RconListner.CODDataRecieved(CODDataRec);

			mFavoritesDoc = new XmlDocument();
			XmlElement elem = mFavoritesDoc.CreateElement("root");

			mFavoritesDoc.AppendChild(elem);

			mServerData		= new CoDServerData();

            mFavFilter = "*";
			m_DelegateRefreshTree = new DelegateRefreshTree(RefreshTree);
			
			
			// Zero-width first column holds each ListViewItem's own text, which RefreshPlayerList
			// leaves empty, so name, score and ping land in subitems 1 to 3 under the visible
			// headers.
			listView1.Columns.Add("items", 0, HorizontalAlignment.Center);
			listView1.Columns.Add("Name", 300, HorizontalAlignment.Left);
			listView1.Columns.Add("Score", 70, HorizontalAlignment.Right); 
			listView1.Columns.Add("Ping", 70, HorizontalAlignment.Right);

			// Replaces the empty root only if cfg/rconCfg.xml exists; otherwise the document keeps
			// just the root created above.
			LoadXmlFile();

			RefreshTree();

            // CreateDirectory does nothing when the folder already exists; "logs" receives
            // SendToWordPad output and "cfg" receives the file written by SaveXmlFile.
            System.IO.Directory.CreateDirectory("logs");
            System.IO.Directory.CreateDirectory("cfg");
            
            Icon ic = new Icon("codHQ.ico");
            if (ic != null)
            {
                this.Icon = ic;
            }

		}


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            
            
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.mnNewFavorite = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.mnQueryCod2 = new System.Windows.Forms.MenuItem();
            this.mnNewQuery = new System.Windows.Forms.MenuItem();
            this.menuItem5 = new System.Windows.Forms.MenuItem();
            this.menuItem3 = new System.Windows.Forms.MenuItem();
            this.menuItem6 = new System.Windows.Forms.MenuItem();
            this.menuItem4 = new System.Windows.Forms.MenuItem();
            this.mnPlayerSettings = new System.Windows.Forms.MenuItem();
            this.mnPlayerSettingsCOD2 = new System.Windows.Forms.MenuItem();
            this.menuItem8 = new System.Windows.Forms.MenuItem();
            this.mnAbout = new System.Windows.Forms.MenuItem();
            this.panel1 = new System.Windows.Forms.Panel();
            this.tabFilter = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.tabPage4 = new System.Windows.Forms.TabPage();
            this.tabPage5 = new System.Windows.Forms.TabPage();
            this.tabPage6 = new System.Windows.Forms.TabPage();
            this.splitter2 = new System.Windows.Forms.Splitter();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.listView1 = new System.Windows.Forms.ListView();
            this.treeView1 = new System.Windows.Forms.TreeView();
            this.contextMenuTree = new System.Windows.Forms.ContextMenu();
            this.menuItemRcon = new System.Windows.Forms.MenuItem();
            this.menuItemPlay = new System.Windows.Forms.MenuItem();
            this.mnAddToFavorite = new System.Windows.Forms.MenuItem();
            this.mnDeleteServer = new System.Windows.Forms.MenuItem();
            this.mnRefreshServer = new System.Windows.Forms.MenuItem();
            this.mnRemFromFav = new System.Windows.Forms.MenuItem();
            this.mnMatchMode = new System.Windows.Forms.MenuItem();
            this.mnForceConnect = new System.Windows.Forms.MenuItem();
            this.menuItem7 = new System.Windows.Forms.MenuItem();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.splitterRight = new System.Windows.Forms.Splitter();
            this.panel1.SuspendLayout();
            this.tabFilter.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItem1,
            this.menuItem4,
            this.menuItem8});
            // 
            // menuItem1
            // 
            this.menuItem1.Index = 0;
            this.menuItem1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mnNewFavorite,
            this.menuItem2,
            this.mnQueryCod2,
            this.mnNewQuery,
            this.menuItem5,
            this.menuItem3,
            this.menuItem6});
            this.menuItem1.Text = "Main Menu";
            // 
            // mnNewFavorite
            // 
            this.mnNewFavorite.Index = 0;
            this.mnNewFavorite.Text = "New Favorite";
            this.mnNewFavorite.Click += new System.EventHandler(this.mnNewFavorite_Click);
            // 
            // menuItem2
            // 
            this.menuItem2.Index = 1;
            this.menuItem2.Text = "&New Connection";
            this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click);
            // 
            // mnQueryCod2
            // 
            this.mnQueryCod2.Index = 2;
            this.mnQueryCod2.Text = "COD2 Servers";
            this.mnQueryCod2.Click += new System.EventHandler(this.mnQueryCod2_Click);
            // 
            // mnNewQuery
            // 
            this.mnNewQuery.Index = 3;
            this.mnNewQuery.Text = "COD1 Servers";
            this.mnNewQuery.Click += new System.EventHandler(this.mnNewQuery_Click);
            // 
            // menuItem5
            // 
            this.menuItem5.Index = 4;
            this.menuItem5.Text = "-";
            // 
            // menuItem3
            // 
            this.menuItem3.Index = 5;
            this.menuItem3.Text = "&Exit";
            this.menuItem3.Click += new System.EventHandler(this.menuItem3_Click);
            // 
            // menuItem6
            // 
            this.menuItem6.Index = 6;
            this.menuItem6.Text = "-";
            // 
            // menuItem4
            // 
            this.menuItem4.Index = 1;
            this.menuItem4.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mnPlayerSettings,
            this.mnPlayerSettingsCOD2});
            this.menuItem4.Text = "Settings";
            // 
            // mnPlayerSettings
            // 
            this.mnPlayerSettings.Index = 0;
            this.mnPlayerSettings.Text = "Settings COD1";
            this.mnPlayerSettings.Click += new System.EventHandler(this.mnPlayerSettings_Click);
            // 
            // mnPlayerSettingsCOD2
            // 
            this.mnPlayerSettingsCOD2.Index = 1;
            this.mnPlayerSettingsCOD2.Text = "Settings COD2";
            this.mnPlayerSettingsCOD2.Click += new System.EventHandler(this.mnPlayerSettingsCOD2_Click);
            // 
            // menuItem8
            // 
            this.menuItem8.Index = 2;
            this.menuItem8.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mnAbout});
            this.menuItem8.Text = "Help";
            // 
            // mnAbout
            // 
            this.mnAbout.Index = 0;
            this.mnAbout.Text = "About";
            this.mnAbout.Click += new System.EventHandler(this.mnAbout_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.tabFilter);
            this.panel1.Controls.Add(this.splitter2);
            this.panel1.Controls.Add(this.splitter1);
            this.panel1.Controls.Add(this.listView1);
            this.panel1.Controls.Add(this.treeView1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel1.Location = new System.Drawing.Point(432, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(216, 489);
            this.panel1.TabIndex = 1;
            // 
            // tabFilter
            // 
            this.tabFilter.Controls.Add(this.tabPage1);
            this.tabFilter.Controls.Add(this.tabPage2);
            this.tabFilter.Controls.Add(this.tabPage3);
            this.tabFilter.Controls.Add(this.tabPage4);
            this.tabFilter.Controls.Add(this.tabPage5);
            this.tabFilter.Controls.Add(this.tabPage6);
            this.tabFilter.Dock = System.Windows.Forms.DockStyle.Top;
            this.tabFilter.Location = new System.Drawing.Point(0, 0);
            this.tabFilter.Name = "tabFilter";
            this.tabFilter.SelectedIndex = 0;
            this.tabFilter.Size = new System.Drawing.Size(216, 32);
            this.tabFilter.TabIndex = 4;
            this.tabFilter.SelectedIndexChanged += new System.EventHandler(this.tabFilter_SelectedIndexChanged);
            // 
            // tabPage1
            // 
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Size = new System.Drawing.Size(208, 6);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "All";
            // 
            // tabPage2
            // 
            this.tabPage2.Location = new System.Drawing.Point(4, 22);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Size = new System.Drawing.Size(208, 6);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "SD";
            // 
            // tabPage3
            // 
            this.tabPage3.Location = new System.Drawing.Point(4, 22);
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.Size = new System.Drawing.Size(208, 6);
            this.tabPage3.TabIndex = 2;
            this.tabPage3.Text = "TDM";
            // 
            // tabPage4
            // 
            this.tabPage4.Location = new System.Drawing.Point(4, 22);
            this.tabPage4.Name = "tabPage4";
            this.tabPage4.Size = new System.Drawing.Size(208, 6);
            this.tabPage4.TabIndex = 3;
            this.tabPage4.Text = "HQ";
            // 
            // tabPage5
            // 
            this.tabPage5.Location = new System.Drawing.Point(4, 22);
            this.tabPage5.Name = "tabPage5";
            this.tabPage5.Size = new System.Drawing.Size(208, 6);
            this.tabPage5.TabIndex = 4;
            this.tabPage5.Text = "Other";
            // 
            // tabPage6
            // 
            this.tabPage6.Location = new System.Drawing.Point(4, 22);
            this.tabPage6.Name = "tabPage6";
            this.tabPage6.Size = new System.Drawing.Size(208, 6);
            this.tabPage6.TabIndex = 5;
            this.tabPage6.Text = "Favorites";
            // 
            // splitter2
            // 
            this.splitter2.BackColor = System.Drawing.SystemColors.Highlight;
            this.splitter2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.splitter2.Location = new System.Drawing.Point(0, 153);
            this.splitter2.Name = "splitter2";
            this.splitter2.Size = new System.Drawing.Size(216, 8);
            this.splitter2.TabIndex = 3;
            this.splitter2.TabStop = false;
            this.splitter2.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.splitter2_SplitterMoved);
            // 
            // splitter1
            // 
            this.splitter1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.splitter1.Location = new System.Drawing.Point(0, 161);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(216, 8);
            this.splitter1.TabIndex = 2;
            this.splitter1.TabStop = false;
            // 
            // listView1
            // 
            this.listView1.BackColor = System.Drawing.Color.LemonChiffon;
            this.listView1.Cursor = System.Windows.Forms.Cursors.Cross;
            this.listView1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.listView1.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(192)), ((System.Byte)(0)), ((System.Byte)(0)));
            this.listView1.GridLines = true;
            this.listView1.Location = new System.Drawing.Point(0, 169);
            this.listView1.Name = "listView1";
            this.listView1.Size = new System.Drawing.Size(216, 320);
            this.listView1.TabIndex = 0;
            this.listView1.View = System.Windows.Forms.View.Details;
            this.listView1.SelectedIndexChanged += new System.EventHandler(this.listView1_SelectedIndexChanged);
            // 
            // treeView1
            // 
            this.treeView1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
            this.treeView1.BackColor = System.Drawing.Color.Khaki;
            this.treeView1.ContextMenu = this.contextMenuTree;
            this.treeView1.ForeColor = System.Drawing.Color.Navy;
            this.treeView1.FullRowSelect = true;
            this.treeView1.HideSelection = false;
            this.treeView1.ImageIndex = -1;
            this.treeView1.Location = new System.Drawing.Point(0, 32);
            this.treeView1.Name = "treeView1";
            this.treeView1.SelectedImageIndex = -1;
            this.treeView1.Size = new System.Drawing.Size(216, 128);
            this.treeView1.Sorted = true;
            this.treeView1.TabIndex = 1;
            this.treeView1.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView1_AfterSelect);
            // 
            // contextMenuTree
            // 
            this.contextMenuTree.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.menuItemRcon,
            this.menuItemPlay,
            this.mnAddToFavorite,
            this.mnDeleteServer,
            this.mnRefreshServer,
            this.mnRemFromFav,
            this.mnMatchMode,
            this.mnForceConnect,
            this.menuItem7});
            // 
            // menuItemRcon
            // 
            this.menuItemRcon.Index = 0;
            this.menuItemRcon.Text = "Connect As Rcon";
            this.menuItemRcon.Click += new System.EventHandler(this.menuItemRcon_Click);
            // 
            // menuItemPlay
            // 
            this.menuItemPlay.Index = 1;
            this.menuItemPlay.Text = "Play On Server";
            this.menuItemPlay.Click += new System.EventHandler(this.menuItemPlay_Click);
            // 
            // mnAddToFavorite
            // 
            this.mnAddToFavorite.Index = 2;
            this.mnAddToFavorite.Text = "AddToFavorite";
            this.mnAddToFavorite.Click += new System.EventHandler(this.mnAddToFavorite_Click);
            // 
            // mnDeleteServer
            // 
            this.mnDeleteServer.Index = 3;
            this.mnDeleteServer.Text = "DeleteServer";
            this.mnDeleteServer.Click += new System.EventHandler(this.mnDeleteServer_Click);
            // 
            // mnRefreshServer
            // 
            this.mnRefreshServer.Index = 4;
            this.mnRefreshServer.Text = "RefreshServer";
            this.mnRefreshServer.Click += new System.EventHandler(this.mnRefreshServer_Click);
            // 
            // mnRemFromFav
            // 
            this.mnRemFromFav.Index = 5;
            this.mnRemFromFav.Text = "RemFromFav";
            this.mnRemFromFav.Click += new System.EventHandler(this.mnRemFromFav_Click);
            // 
            // mnMatchMode
            // 
            this.mnMatchMode.Index = 6;
            this.mnMatchMode.Text = "Match Mode";
            this.mnMatchMode.Visible = false;
            this.mnMatchMode.Click += new System.EventHandler(this.mnMatchMode_Click);
            // 
            // mnForceConnect
            // 
            this.mnForceConnect.Index = 7;
            this.mnForceConnect.Text = "Force Connect";
            // 
            // menuItem7
            // 
            this.menuItem7.Index = 8;
            this.menuItem7.Text = "-";
            // 
            // tabControl1
            // 
            this.tabControl1.Alignment = System.Windows.Forms.TabAlignment.Bottom;
            this.tabControl1.Appearance = System.Windows.Forms.TabAppearance.FlatButtons;
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tabControl1.Location = new System.Drawing.Point(0, 441);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(432, 48);
            this.tabControl1.TabIndex = 2;
            this.tabControl1.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.tabControl1_DrawItem);
            this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
            // 
            // splitterRight
            // 
            this.splitterRight.BackColor = System.Drawing.SystemColors.Highlight;
            this.splitterRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.splitterRight.Location = new System.Drawing.Point(429, 0);
            this.splitterRight.Name = "splitterRight";
            this.splitterRight.Size = new System.Drawing.Size(3, 441);
            this.splitterRight.TabIndex = 4;
            this.splitterRight.TabStop = false;
            // 
            // Form1
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.BackColor = System.Drawing.SystemColors.ControlLight;
            this.ClientSize = new System.Drawing.Size(648, 489);
            this.ContextMenu = this.contextMenuTree;
            this.Controls.Add(this.splitterRight);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.panel1);
            this.IsMdiContainer = true;
            this.Menu = this.mainMenu1;
            this.Name = "Form1";
            this.Text = "codHQ 0.1";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Resize += new System.EventHandler(this.Form1_Resize);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.Form1_Closing);
            this.Closed += new System.EventHandler(this.Form1_Closed);
            this.panel1.ResumeLayout(false);
            this.tabFilter.ResumeLayout(false);
            this.ResumeLayout(false);
        }
		#endregion


		/// <summary>
		/// Single-threaded apartment is required by Windows Forms; Form1 is the form whose closing
		/// ends the message loop.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			System.Windows.Forms.Application.Run(new Form1());
		}


		/// <summary>
		/// Opens a connection window prefilled with a fixed address and port.
		/// </summary>
		private void menuItem2_Click(object sender, System.EventArgs e)
		{
			OnNewConnection("203.0.113.10", "28960");
		}

		/// <summary>
		/// Creates a NewConnection MDI child plus a tab tagged with it; because
		/// tabControl1_SelectedIndexChanged maps tab index to MdiChildren index, each child must
		/// get its tab in the same order it is shown.
		/// </summary>
		private void OnNewConnection(String address, String port)
		{
            NewConnection frm = new NewConnection();
            AddOwnedForm(frm);

            // Resets the filter value to "*" without changing which tabFilter tab is selected.
            mFavFilter = "*";

            frm.mParent = this;
            frm.MdiParent = this;
            frm.txtIP.Text = address;
            frm.txtPort.Text = port;
            frm.Show();

            // Owner drawing hands tab painting to tabControl1_DrawItem.
            tabControl1.DrawMode = TabDrawMode.OwnerDrawFixed;

            TabPage tp = new TabPage("Server");
            tp.Tag = frm;
            tp.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            
            tabControl1.TabPages.Add(tp);
            // Selecting the new last tab raises SelectedIndexChanged, which activates the matching
            // MDI child.
            tabControl1.SelectedIndex = (tabControl1.TabPages.Count - 1);

			
		}

		private void menuItem3_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

//--------------------------------------------------------
// Name : Form1_Closed
// Desc : Actions when user click on the close button
// Param: sender
// Param: e
//--------------------------------------------------------
		private void Form1_Closed(object sender, System.EventArgs e)
		{
            // Re-reads OwnedForms on each pass and stops once the array is empty.
            while (this.OwnedForms.Length > 0)
			{
				this.OwnedForms[0].Close();
			}

			// Any exception from ending the thread or the application is caught and discarded so
			// shutdown continues.
			try
			{
				System.Windows.Forms.Application.ExitThread();
			}
			catch(Exception ex)
			{
                ex.ToString();
                
			}

			try
			{
				System.Windows.Forms.Application.Exit();
			}
			catch(Exception ex)
			{
                ex.ToString();
                
			}


		}

		/// <summary>
		/// Gives the right-hand panel the client width minus 720 pixels; for example a
		/// 1280-pixel-wide client area leaves a 560-pixel panel for the tree and player list.
		/// </summary>
		private void Form1_Resize(object sender, System.EventArgs e)
		{
			

			Size sizeClient = this.ClientSize;
			int panelWidth = sizeClient.Width -  720;
			

			int tabWidth = sizeClient.Width - panelWidth;


			if ( tabWidth < 700 )
			{
        
				tabWidth = 700;
				panelWidth = sizeClient.Width - tabWidth;
			}

			panel1.Width = panelWidth;

		}

		/// <summary>
		/// Uses the tab index directly as an index into MdiChildren; SelectedIndex is -1 when no
		/// tab is selected, which the guard skips.
		/// </summary>
		private void tabControl1_SelectedIndexChanged(object sender, System.EventArgs e)
		{

			int idx = tabControl1.SelectedIndex;
			
            if( idx >= 0 )
			{
				this.ActivateMdiChild(this.MdiChildren[idx]);
				this.MdiChildren[idx].Activate();
			}
		}

		/// <summary>
		/// Keeps the tree's height matched to where the user dropped the splitter.
		/// </summary>
		private void splitter2_SplitterMoved(object sender, System.Windows.Forms.SplitterEventArgs e)
		{
			treeView1.Height = splitter2.Top;
		}

		/// <summary>
		/// On OK, the listener is retargeted at the entered address first, because AppendFavorite
		/// sends getInfo to whatever address the listener currently holds.
		/// </summary>
		private void mnNewFavorite_Click(object sender, System.EventArgs e)
		{
			AddFavorite frm = new AddFavorite();
			frm.ShowDialog();
			
			if ( frm.DialogResult == System.Windows.Forms.DialogResult.OK )
			{
				String srvIP = frm.txtIP.Text;
				String srvPort = frm.txtPort.Text;

                mListner.Create(ref srvIP, ref srvPort);
				AppendFavorite(ref srvIP, ref srvPort);
			}

		}

		/// <summary>
		/// Closes the listener before saving, so no further reply can modify the document while it
		/// is being written.
		/// </summary>
		private void Form1_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
            
            mListner.Close();

            SaveXmlFile();
		}

		/// <summary>
		/// Sends getInfo, then adds a server element whose address is "ip:port"; the reply is later
		/// matched to this element by UpdateTreeViewElement. Adding the same address twice creates
		/// two elements, and only the first one receives updates.
		/// </summary>
		private void AppendFavorite(ref String srvIP, ref String srvPort)
		{
            RequestInfo(ref srvIP, ref srvPort);
			XmlElement xml_server = mFavoritesDoc.CreateElement("server");
			
			
			XmlNode childNode = mFavoritesDoc.DocumentElement;
			xml_server.SetAttribute("address", "", srvIP + ":" + srvPort );
			
			childNode.AppendChild(xml_server);

			RefreshTree();
		}


        /// <summary>
        /// Sends to the address the listener was last created for; the address arguments are not
        /// read.
        /// </summary>
        private void RequestInfo( ref String srvIP, ref String srvPort )
        {
            mListner.Send("getInfo");
        }

        /// <summary>
        /// Like RequestInfo, this targets the listener's current address and ignores its arguments.
        /// </summary>
        private void RequestStatus( ref String srvIP, ref String srvPort )
        {
            mListner.Send("getStatus");
        }


		/// <summary>
		/// Rebuilds the whole tree from the document, keeping the selection by remembering the
		/// selected node's XmlNode and reselecting the new tree node that references the same
		/// element.
		/// </summary>
		private void RefreshTree()
		{
			
			XmlNode selectedXmlNode = null;
			TreeNode tnSel = treeView1.SelectedNode;
			if ( tnSel != null )
			{
				selectedXmlNode = (XmlNode) tnSel.Tag;

			}


			treeView1.Nodes.Clear();
			XmlNode xmlRootNode = mFavoritesDoc.DocumentElement;
            for (int ni = 0; ni < xmlRootNode.ChildNodes.Count; ni++)
			{
				XmlNode node = xmlRootNode.ChildNodes[ni];

                // Skips the "player" settings element and anything else that is not a server.
                if (node.Name != "server")
                    continue;

                if (!PassingFilter(ref node))
                    continue;

                // Labels a server with its sv_hostname (color codes removed) once an info reply
                // has supplied it, and with its address before that.
                XmlNode nodeHostName = node.Attributes.GetNamedItem("sv_hostname");
				TreeNode srvNode;
				if ( nodeHostName != null )
				{
					String aText = nodeHostName.Value;
                    srvNode = new TreeNode(CoDDataParser.RemoveColors(ref aText));

				}else{
					XmlNode nodeAddress = node.Attributes.GetNamedItem("address");
					
					srvNode = new TreeNode(nodeAddress.Value);

				}
				srvNode.Tag = node;
				treeView1.Nodes.Add(srvNode);

				if ( selectedXmlNode == node )
				{
					treeView1.SelectedNode = srvNode;
				}

				// Each attribute becomes a child node labelled "name | value"; the menu handlers
				// later find "address | host:port" and "protocol | n" by parsing these labels.
				for ( int attrIdx = 0; attrIdx < node.Attributes.Count; attrIdx++ )
				{
					String attrString = node.Attributes[attrIdx].Name + " | " + node.Attributes[attrIdx].Value;

					TreeNode attrNode = new TreeNode( attrString );
					
					srvNode.Nodes.Add( attrNode );
				}

			}

		}

		private void RefreshTree2()
		{
			
			
			treeView1.BeginUpdate();
			treeView1.Nodes.Clear();
			XmlNode xmlRootNode = mFavoritesDoc.DocumentElement;
			for ( int ni = 0; ni < xmlRootNode.ChildNodes.Count; ni++ )
			{
				XmlNode node = xmlRootNode.ChildNodes[ni];
				XmlNode nodeAddress = node.Attributes.GetNamedItem("address");

				TreeNode tNode = new TreeNode(nodeAddress.Value);
				
				this.Invoke( m_DelegateRefreshTree );
				
			}

			treeView1.EndUpdate();
		}

        /// <summary>
        /// Handles one reply from the listener: strips print markers, lets BufferData hold partial
        /// data (returning true means nothing is processed yet), then routes PunkBuster text to a
        /// log window, info replies to the tree and info-status replies to the player list.
        /// </summary>
        private void ParseIncomingData(ref String dataReceived )
        {
            CoDDataParser.RemovePrint(ref dataReceived);

            if (CoDDataParser.BufferData(ref dataReceived, ref mCommandBuffer))
            {
                return;
            }


            CoDDataParser.CodCommands cod_command = CoDDataParser.GetCommand(ref dataReceived);

            // The search covers every character except the last; a match anywhere sends the whole
            // text to HandlePBAdmin and skips command handling.
            if (dataReceived.IndexOf("PB-Admin", 0, dataReceived.Length - 1) >= 0)
            {
                HandlePBAdmin(ref dataReceived);
                return;
            }
            
            if (cod_command == CoDDataParser.CodCommands.COD_INFO)
            {
                if (dataReceived.StartsWith("infoResponse"))
                {
                    // Drops the 12-character "infoResponse" prefix, so "infoResponse\n\\a\\b"
                    // becomes "\n\\a\\b" before the leading feeds are skipped.
                    dataReceived =
                        dataReceived.Substring(12, dataReceived.Length - 12);
                }
                int len = 0;
                // SkipFeeds reports through len how many leading characters the next line cuts
                // off.
                CoDDataParser.SkipFeeds(ref dataReceived, ref len);

                dataReceived = dataReceived.Substring(len, dataReceived.Length - len);

                CoDServerData serverData = new CoDServerData();

                CoDDataParser.ParseInfo( ref dataReceived, ref serverData);
                UpdateTreeViewElement(serverData);

                
            }else if (cod_command == CoDDataParser.CodCommands.COD_INFOSTATUS)
            {
                int len = 0;
                CoDDataParser.SkipFeeds(ref dataReceived, ref len);
                
                dataReceived = 
                    dataReceived.Substring(len, dataReceived.Length-len);

                CoDServerData serverData = new CoDServerData();

                // Players are parsed into the local serverData and shown from there; the shared
                // mServerData list is only cleared.
                mServerData.mPlayers.Clear();

                CoDDataParser.ParseInfoStatus(ref dataReceived, ref serverData);

                RefreshPlayerList(serverData);

                
            }


        }

        /// <summary>
        /// Finds the first server element whose address equals the listener's current address and
        /// copies every parsed variable onto it as an attribute, then rebuilds the tree. Elements
        /// without an address are passed over, and any exception while copying is discarded; the
        /// method returns after the first match either way.
        /// </summary>
        private void UpdateTreeViewElement( CoDServerData serverData )
        {
            
            XmlNode xmlRootNode = mFavoritesDoc.DocumentElement;
            for (int ni = 0; ni < xmlRootNode.ChildNodes.Count; ni++)
            {
                XmlNode node = xmlRootNode.ChildNodes[ni];

                XmlNode nodeAddress = node.Attributes.GetNamedItem("address");
                if (nodeAddress != null)
                {
                    if (nodeAddress.Value != mListner.mCurrentAddress)
                        continue;

                    try
                    {

                        IDictionaryEnumerator ide = serverData.mVariables.GetEnumerator();
                        for (; ide.MoveNext(); )
                        {
                            // Leading dots are trimmed from both key and value before the key is
                            // tested and encoded.
                            String k = Convert.ToString(ide.Key).TrimStart(new char[] { '.' });
                            String v = Convert.ToString(ide.Value).TrimStart(new char[] { '.' });

                            // Add only non TAB generated variables
                            if (k.Length > 0 && (k[0] < '0' || k[0] >= 'A'))
                            {
                                ((XmlElement)node).SetAttribute(XmlConvert.EncodeLocalName(k), v);
                            }
                        }

                        // Rebuilds the tree through Invoke so the new attributes show up as child
                        // nodes and the sv_hostname label replaces the bare address.
                        this.Invoke(m_DelegateRefreshTree);
                    }
                    catch
                    {
                    }

                    return;
                }

            }
            
        }


		/// <summary>
		/// Reacts only to keyboard or mouse selection, so the programmatic reselection done by
		/// RefreshTree does not send new queries.
		/// </summary>
		private void treeView1_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			if( e.Action == TreeViewAction.ByKeyboard || e.Action == TreeViewAction.ByMouse )
			{
				TreeNode treeNodeNew = treeView1.SelectedNode;
				

				// Attribute child nodes have no Tag, so selecting one returns here without
				// querying.
				XmlNode selectedXmlNode = (XmlNode) treeNodeNew.Tag;
				if ( selectedXmlNode == null )
					return;
				
				if ( selectedXmlNode.Attributes.Count == 0 )
					return;


				XmlNode nodeAddress = selectedXmlNode.Attributes.GetNamedItem("address");

				String adr = nodeAddress.Value;
				// Splits at the first colon: "host:port" yields "host" and "port".
				int iSplit = adr.IndexOf(':'); 

				String s_ip = adr.Substring( 0, iSplit);
				String s_port = adr.Substring(iSplit + 1);

                // Create must come first because both requests go to the listener's current
                // target; the status and info replies arrive later through CODDataRec.
                mListner.Create(ref s_ip, ref s_port);
				RequestStatus(ref s_ip, ref s_port);
                RequestInfo(ref s_ip, ref s_port);
			
			}

		}

		/// <summary>
		/// Shows the parsed players only when the selected node is a server element that already
		/// has sv_maxclients from an earlier info reply; otherwise the list is emptied.
		/// </summary>
		private void RefreshPlayerList( CoDServerData serverData )
		{
			TreeNode ts = treeView1.SelectedNode;
			if ( ts == null )
			{
				listView1.Items.Clear();
				return;
			}

			
			XmlElement selXml = (XmlElement) ts.Tag;
			if ( selXml == null )
			{
				listView1.Items.Clear();
				return;
			}

			if ( selXml.Attributes.GetNamedItem("sv_maxclients") == null )
			{
				listView1.Items.Clear();
				return;
			}
			//--------------------------------------------------------
			// Suspend the screen until everything created is ready
			//--------------------------------------------------------
			listView1.BeginUpdate();

			//--------------------------------------------------------
			// Create a new items
			//--------------------------------------------------------
			listView1.Items.Clear();
			ColumnHeader hdr = listView1.Columns[1];
			String titleStr = "Players:";

			// With 12 players and "16" the header reads "Players:12/16" on lime green; 16 or more
			// turns it white on red, and 0 gives dark red on light gray. An empty value leaves the
			// header as "Players:" and the colors unchanged.
			String maxClientsString = selXml.Attributes.GetNamedItem("sv_maxclients").Value;
			if ( maxClientsString.Length > 0 )
			{
				titleStr = titleStr + serverData.mPlayers.Count + "/" + maxClientsString;
				if ( serverData.mPlayers.Count >= Convert.ToInt32(maxClientsString) )
				{
					listView1.ForeColor = System.Drawing.Color.White;
					listView1.BackColor = System.Drawing.Color.Red;

				}else if ( serverData.mPlayers.Count == 0 )
				{
					listView1.ForeColor = System.Drawing.Color.DarkRed;
					listView1.BackColor = System.Drawing.Color.LightGray;
				}else
				{
					listView1.ForeColor = System.Drawing.Color.Black;
					listView1.BackColor = System.Drawing.Color.LimeGreen;
				}
			}

			hdr.Text = titleStr;
			listView1.Invalidate();

			for ( int i = 0; i < serverData.mPlayers.Count; i++ )
			{
				ListViewItem lvi = new ListViewItem();
				
				CoDServerPlayer aPlayer = (CoDServerPlayer)serverData.mPlayers[i];
                lvi.SubItems.Add(CoDDataParser.RemoveColors(ref aPlayer.mName));
                lvi.SubItems.Add(Convert.ToString(aPlayer.mScore));
                lvi.SubItems.Add(Convert.ToString(aPlayer.mPing));
                
                listView1.Items.Add(lvi);
				
			}

			//--------------------------------------------------------
			// Allow screen refresh
			//--------------------------------------------------------
			listView1.EndUpdate();

		}

		/// <summary>
		/// Paints each tab of tabControl1: the selected tab in bold cyan on dark gray, others in
		/// regular cyan on silver, with any exception reported in a message box.
		/// </summary>
		private void tabControl1_DrawItem(object sender, System.Windows.Forms.DrawItemEventArgs e)
		{
			try
			{
				Font	drawFont;
				Brush	fillBrush;
				Brush	drawBrush;

				if( e.Index == tabControl1.SelectedIndex )
				{   
					drawFont = new Font(e.Font,FontStyle.Bold);
					fillBrush	= new SolidBrush(Color.DarkGray);
					drawBrush	= System.Drawing.Brushes.Cyan;
				}
				else
				{
					drawFont    = e.Font;
					fillBrush	= new SolidBrush(Color.Silver);
					drawBrush   = new SolidBrush(Color.Cyan);
				}

				String strPageTitle = tabControl1.TabPages[e.Index].Text;

				StringFormat sftTitle = new StringFormat();
				sftTitle.Alignment = StringAlignment.Center;

				e.Graphics.FillRectangle(fillBrush, e.Bounds);
				
				Rectangle rcBounds = e.Bounds;

				// Shifts the text rectangle 3 pixels down and shortens it by 3 so the title sits
				// below the tab's top edge.
				rcBounds = new Rectangle(rcBounds.X, rcBounds.Y + 3,rcBounds.Width, rcBounds.Height-3);
		

				e.Graphics.DrawString(strPageTitle, drawFont, drawBrush, rcBounds, sftTitle);


				// Disposes only the objects created above; the stock Brushes.Cyan and the event's
				// own font are left alone.
				if( e.Index == tabControl1.SelectedIndex )
				{
					drawFont.Dispose();
					fillBrush.Dispose();
				}
				else
				{
					fillBrush.Dispose();
					drawBrush.Dispose();
				}
			}catch( Exception ex)
			{
				MessageBox.Show( ex.Message,"Error Occured",MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
		}

		/// <summary>
		/// Reads the whole file as bytes, decodes it as UTF-8 and parses it into mFavoritesDoc; a
		/// parse error is shown and the document is reset to an empty root, so later code still
		/// finds a DocumentElement.
		/// </summary>
		private void LoadXmlFile()
		{
            if (!File.Exists("cfg/rconCfg.xml"))
				return;
	
			
			FileStream fs = File.Open("cfg/rconCfg.xml", System.IO.FileMode.Open, FileAccess.Read, FileShare.None );
			if ( fs == null )
				return;


			byte[] xmlBytes = new byte[fs.Length];
			fs.Read(xmlBytes, 0, (int)fs.Length);
			fs.Close();

			String xmlString = System.Text.Encoding.UTF8.GetString(xmlBytes);
			try
			{
				mFavoritesDoc.LoadXml( xmlString );
			}catch( XmlException ex)
			{
				MessageBox.Show( "cfg/rconCfg.xml: " + ex.Message,"Error Occured",MessageBoxButtons.OK, MessageBoxIcon.Information);
				mFavoritesDoc.LoadXml( "<root/>" );
			}
		}

		/// <summary>
		/// Copies any existing file to rconCfg.bak.xml in the working directory (not under cfg),
		/// deletes the original so CreateNew can succeed, then writes the document's markup as
		/// UTF-8.
		/// </summary>
		private void SaveXmlFile()
		{
            if (File.Exists("cfg/rconCfg.xml"))
			{
                File.Copy("cfg/rconCfg.xml", "rconCfg.bak.xml", true);
                File.Delete("cfg/rconCfg.xml");
			}


            FileStream fs = File.Open("cfg/rconCfg.xml", System.IO.FileMode.CreateNew, FileAccess.Write, FileShare.None);
        
			Byte[] xmlBytes = System.Text.Encoding.UTF8.GetBytes( mFavoritesDoc.InnerXml );
			fs.Write(xmlBytes, 0, xmlBytes.Length );
			fs.Close();
		}

		/// <summary>
		/// Opens a console window for the selected server, or for the parent server when an
		/// attribute child is selected. The "address | host:port" label is split on both '|' and
		/// ':' into "address", "host" and "port", and the last two are passed on.
		/// </summary>
		private void menuItemRcon_Click(object sender, System.EventArgs e)
		{
			TreeNode ts = treeView1.SelectedNode;
			if ( ts == null )
				return;

			if ( ts.GetNodeCount(false) == 0 )
			{

				ts = ts.Parent;
				if ( ts.GetNodeCount(false) == 0 )
					return;
			}

			for ( int i = 0; i < ts.GetNodeCount(false); i++ )
			{
				TreeNode tt = ts.Nodes[i];

				if ( tt.Text.StartsWith("address") )
				{
					String aString = tt.Text; 

					string[] tokens = aString.Split( new char[]{'|',':'} );
					if ( tokens.Length > 2 )
					{
						this.OnNewConnection( tokens[1].Trim(), tokens[2].Trim() );
					}

					return;
				}
			}
		}

		/// <summary>
		/// Fills the dialog from the "COD" attributes of the player element (empty strings where
		/// missing) and stores the edited values back on OK; they reach disk when SaveXmlFile runs
		/// at closing.
		/// </summary>
		private void mnPlayerSettings_Click(object sender, System.EventArgs e)
		{
			PlayerSettings playerSetting = new PlayerSettings();

            String codPath = "";
            String name = "";
            String password = "";
            String codmaster = "";

            LoadSettings("COD", ref codPath, ref name, ref password, ref codmaster);

            playerSetting.txtCODPath.Text = codPath;
			playerSetting.txtName.Text = name;
			playerSetting.txtPassword.Text = password;
            playerSetting.txtMaster.Text = codmaster;

			playerSetting.ShowDialog();
			if ( playerSetting.DialogResult == System.Windows.Forms.DialogResult.OK )
			{
                SaveSettings("COD", playerSetting.txtCODPath.Text, playerSetting.txtName.Text, playerSetting.txtPassword.Text, playerSetting.txtMaster.Text);
			}


		}

		/// <summary>
		/// Launches the game client on the selected server. The protocol child chooses the
		/// settings: 6 reads "COD", 115 reads "COD2", and any other value, or no protocol child
		/// (-1), does nothing.
		/// </summary>
		private void menuItemPlay_Click(object sender, System.EventArgs e)
		{
			TreeNode ts = treeView1.SelectedNode;
			if ( ts == null )
			{
                return;
			}

			if ( ts.GetNodeCount(false) == 0 )
			{
				
				ts = ts.Parent;
				if ( ts.GetNodeCount(false) == 0 )
					return;
			}

			int g_protocol = -1;

			// The loop does not stop at the first match, so if several labels start with
			// "protocol" the last one decides.
			for ( int i = 0; i < ts.GetNodeCount(false); i++ )
			{
				TreeNode tp = ts.Nodes[i];
				if ( tp.Text.StartsWith("protocol") )
				{
					String protoStr = tp.Text;

					string[] tokens = protoStr.Split( new char[]{'|'} );
					if ( tokens.Length <= 1 )
						return;

					string protoVal = tokens[1].Trim();
					g_protocol = Convert.ToInt32( protoVal );
					 
					
				}
			}

			switch (g_protocol)
			{
				case 6:
				case 115:


					for ( int i = 0; i < ts.GetNodeCount(false); i++ )
					{
						TreeNode tt = ts.Nodes[i];

						if ( tt.Text.StartsWith("address") )
						{
							String aString = tt.Text; 

							string[] tokens = aString.Split( new char[]{'|'} );
							if ( tokens.Length <= 1 )
								return;

							String sip = tokens[1].Trim();

                            String codPath = "";
                            String name = "";
                            String password = "";
                            String codmaster = "";

                            if ( g_protocol == 6 )
                                LoadSettings("COD", ref codPath, ref name, ref password, ref codmaster);
                            else
                                LoadSettings("COD2", ref codPath, ref name, ref password, ref codmaster);

                            // Builds "+name N +password P +connect host:port" from the stored
                            // settings and the address label.
                            String strParams = "+name " + name + 
                                               " +password " + password + 
                                               " +connect " + sip;

                            ProcessStartInfo proInfo = new ProcessStartInfo(codPath);
            
                            // The working directory is everything before the last backslash, so
                            // "D:\game\run.exe" runs in "D:\game"; a path without a backslash
                            // returns without launching.
                            int firstIdx = codPath.LastIndexOf('\\');
                            if ( firstIdx == -1 )
                                return;

                            proInfo.WorkingDirectory = codPath.Substring(0,firstIdx);
                            proInfo.Arguments = strParams;

                            try
                            {
                                System.Diagnostics.Process.Start(proInfo);
                            }
                            catch( Exception ex)
                            {
                                MessageBox.Show( codPath + ": " + ex.Message,"Error Occured",MessageBoxButtons.OK, MessageBoxIcon.Information);
                            }

							return;
						}
					}

					break;
				
			}

		}

		/// <summary>
		/// Empty override: the form paints no background of its own.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs pevent)
		{
		}

		/// <summary>
		/// Tab indexes follow the tab order All, SD, TDM, HQ, Other, Favorites; the tree is rebuilt
		/// immediately with the new filter.
		/// </summary>
		private void tabFilter_SelectedIndexChanged(object sender, System.EventArgs e)
		{

			int selIndex = this.tabFilter.SelectedIndex;

			switch (selIndex)
			{
				case 0: mFavFilter = "*";break;
				case 1: mFavFilter = "SD";break;
				case 2: mFavFilter = "TDM";break;
				case 3: mFavFilter = "HQ";break;
				case 4: mFavFilter = "OTHER";break;
				case 5: mFavFilter = "FAV";break;
			}
			RefreshTree();
		}

        /// <summary>
        /// Every filter except "*" needs a g_gametype attribute, so a server that has not yet
        /// answered an info request appears only under All, even when it is marked favorite.
        /// Comparisons are case-sensitive against lowercase "sd", "tdm" and "hq".
        /// </summary>
        private Boolean PassingFilter(ref XmlNode node)
		{
			if ( mFavFilter == "*" )
                return true;

			XmlNode gameTypeNode = node.Attributes.GetNamedItem("g_gametype");
			if ( gameTypeNode == null )
			{
                return false;
			}
			
			String serverType = gameTypeNode.Value;
			if ( mFavFilter == "FAV" )
			{
                XmlNode favNode = node.Attributes.GetNamedItem("favorite");
                if (favNode == null)
                    return false;

                String favStr = favNode.Value;

                if (favStr == "yes")
                {
                    return true;
                }
            
                return false;
            
            }

            if (mFavFilter == "SD")
            {
                if (serverType == "sd") 
					return true;
                else
                    return false;
            }

            if (mFavFilter == "TDM")
            {
                if (serverType == "tdm") 
					return true;
                else
                    return false;
            }

            if (mFavFilter == "HQ")
            {
                if (serverType == "hq") 
					return true;
                else
                    return false;
            }

            // "Other" accepts any game type except the three with tabs of their own.
            if (mFavFilter == "OTHER")
            {

                if (serverType == "hq" || serverType == "sd" || serverType == "tdm")
                {
                    return false;
                }
                return true;
            }

            return false; 
		}

		/// <summary>
		/// Marks the selected server element with favorite="yes"; nothing happens when an attribute
		/// child is selected, because its Tag is null.
		/// </summary>
		private void mnAddToFavorite_Click(object sender, System.EventArgs e)
		{
			TreeNode ts = treeView1.SelectedNode;
			if ( ts == null )
			{
				return;
			}
			XmlElement selXml = (XmlElement) ts.Tag;
			if ( selXml == null )
				return;
			
			selXml.SetAttribute("favorite", "", "yes");

			RefreshTree();

		}

		/// <summary>
		/// Removes the selected server element from the document; the file changes only when
		/// SaveXmlFile runs at closing.
		/// </summary>
		private void mnDeleteServer_Click(object sender, System.EventArgs e)
		{
			XmlNode childNode = mFavoritesDoc.DocumentElement;
			if ( childNode == null )
			{
				return;
			}

			TreeNode ts = treeView1.SelectedNode;
			if ( ts == null )
			{
				return;
			}
			XmlNode deletedNode = (XmlNode) ts.Tag;
			if ( deletedNode == null )
				return;

			childNode.RemoveChild(deletedNode);
			RefreshTree();
		}

		/// <summary>
		/// Same query sequence as selecting a server: retarget the listener, then request status
		/// and info.
		/// </summary>
		private void mnRefreshServer_Click(object sender, System.EventArgs e)
		{
			TreeNode ts = treeView1.SelectedNode;
			if ( ts == null )
			{
				return;
			}
			XmlElement selXml = (XmlElement) ts.Tag;

			if ( selXml == null )
				return;
			

			String adr = selXml.Attributes.GetNamedItem("address").Value;
			int iSplit = adr.IndexOf(':'); 

			String s_ip = adr.Substring( 0, iSplit);
			String s_port = adr.Substring(iSplit + 1);

            mListner.Create(ref s_ip, ref s_port);
            RequestStatus(ref s_ip, ref s_port);
            RequestInfo(ref s_ip, ref s_port);

		}

		/// <summary>
		/// Sets favorite="no" rather than removing the attribute; the server stays in the document
		/// but leaves the Favorites filter.
		/// </summary>
		private void mnRemFromFav_Click(object sender, System.EventArgs e)
		{
			TreeNode ts = treeView1.SelectedNode;
			if ( ts == null )
			{
				return;
			}
			XmlElement selXml = (XmlElement) ts.Tag;
			if ( selXml == null )
				return;
			
			selXml.SetAttribute("favorite", "", "no");

			RefreshTree();


		}

		/// <summary>
		/// Searches only the top-level nodes currently shown, so servers hidden by the active
		/// filter are not found; the match is on the exact "host:port" text of the address label.
		/// </summary>
		private XmlNode FindNodeByAddress(ref String address )
		{
			for ( int idx = 0; idx < treeView1.Nodes.Count; idx++ )
			{
				TreeNode aNode = treeView1.Nodes[idx];
				String outAddress = "";
				if ( CheckNodeAddress(ref aNode, ref address, ref outAddress) )
				{
					return (XmlNode) aNode.Tag;
				}
			
			}
			
			return null;
		}

		/// <summary>
		/// Returns false as soon as an address label has no '|', and writes oAddress only on a
		/// match.
		/// </summary>
		private Boolean CheckNodeAddress(ref TreeNode aNode, ref String aAddress, ref String oAddress)
		{
			for ( int nIdx = 0; nIdx<aNode.GetNodeCount(false) ; nIdx++)
			{
				TreeNode bNode = aNode.Nodes[nIdx];
				if ( bNode.Text.StartsWith("address") )
				{
					String aString = bNode.Text; 

					string[] tokens = aString.Split( new char[]{'|'} );
					if ( tokens.Length <= 1 )
						return false;

					String adrs = tokens[1].Trim();

					if ( adrs == aAddress )
					{
						oAddress = adrs;
						return true;
					}

				}
			}

			return false;
		}

		/// <summary>
		/// Opens a COD server query window as an MDI child with its own "Querying" tab, using the
		/// same tab-and-child ordering as OnNewConnection.
		/// </summary>
		private void mnNewQuery_Click(object sender, System.EventArgs e)
		{
            FormQuery frm = new FormQuery("COD");
            AddOwnedForm(frm);

            frm.MdiParent = this;
            frm.mParent = this;
            frm.Text = "Servers";
            frm.mGame = "COD";
            frm.Show();

            tabControl1.DrawMode = TabDrawMode.OwnerDrawFixed;

            TabPage tp = new TabPage("Querying");
            tp.Tag = frm;
            tp.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;

            tabControl1.TabPages.Add(tp);
            tabControl1.SelectedIndex = (tabControl1.TabPages.Count - 1);
		}

		private void listView1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
		}


		/// <summary>
		/// Opens a match-mode window bound to the selected node's element; the menu item is hidden
		/// in InitializeComponent.
		/// </summary>
		private void mnMatchMode_Click(object sender, System.EventArgs e)
		{
			TreeNode ts = treeView1.SelectedNode;
			if ( ts == null )
			{
				return;
			}

			FormMatchMode frm = new FormMatchMode();
			frm.mXmlNode = (XmlNode) ts.Tag;

			AddOwnedForm(frm);

			frm.MdiParent = this;
			frm.Show();

			tabControl1.DrawMode = TabDrawMode.OwnerDrawFixed;

			TabPage tp = new TabPage("Server");
			tp.Tag = frm;
			tp.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			tabControl1.TabPages.Add(tp);
			tabControl1.SelectedIndex = (tabControl1.TabPages.Count - 1);
		}


		/// <summary>
		/// Writes the text to a log file and opens it.
		/// </summary>
		private void HandlePBAdmin( ref String data )
		{
			SendToWordPad("PB Server Info", "pblog", ref data);
		}

        /// <summary>
        /// Picks random file names until one does not exist under logs, writes the reason, a blank
        /// line and the data as ASCII (characters outside ASCII become '?'), then opens the file in
        /// Wordpad.
        /// </summary>
        private void SendToWordPad(String reason, String prefix, ref String data)
		{
			Random rgen = new Random();
			String appendName;
			int iAppend;
			do
			{
				iAppend = rgen.Next();
                appendName = "logs/" + prefix + Convert.ToString(iAppend) + ".txt";

                
			}while ( File.Exists(appendName) );

			
			
			
			FileStream fs = File.Create( appendName );
			String dataToWPad = reason + "\n\n" + data;
			Byte[] data2Write = ASCIIEncoding.ASCII.GetBytes( dataToWPad );
			fs.Write(data2Write, 0, data2Write.Length );
			fs.Close();
            Process.Start("Wordpad", appendName);

		}

		/// <summary>
		/// Resolves the selected server (or the parent of a selected attribute) and sends
		/// "pb_plist" to the address in its address label.
		/// </summary>
		private void mnGetGUIDS_Click(object sender, System.EventArgs e)
		{
			TreeNode ts = treeView1.SelectedNode;
			if ( ts == null )
				return;
			
			if ( ts.GetNodeCount(false) == 0 )
			{
				
				ts = ts.Parent;
				if ( ts.GetNodeCount(false) == 0 )
					return;
			}

			for ( int i = 0; i < ts.GetNodeCount(false); i++ )
			{
				TreeNode tt = ts.Nodes[i];
				if ( tt.Text.StartsWith("address") )
				{
					String aString = tt.Text; 

					string[] tokens = aString.Split( new char[]{'|'} );
					if ( tokens.Length <= 1 )
						return;
					
					String adrs = tokens[1].Trim();

					int iSplit = adrs.IndexOf(':'); 

					String s_ip = adrs.Substring( 0, iSplit);
					String s_port = adrs.Substring(iSplit + 1);

                    mListner.Create(ref s_ip, ref s_port);
                    mListner.Send("pb_plist");
				}
			}
		}

		private void mnCvarList_Click(object sender, System.EventArgs e)
		{
            
		}

		/// <summary>
		/// Same as New Favorite but with the dialog prefilled from the arguments; the ref arguments
		/// themselves are not changed.
		/// </summary>
		public void DoAddFavorite(ref String address, ref String port )
		{
			AddFavorite frm = new AddFavorite();
			frm.txtIP.Text = address;
			frm.txtPort.Text = port;
			frm.ShowDialog();
			
			if ( frm.DialogResult == System.Windows.Forms.DialogResult.OK )
			{
				String srvIP = frm.txtIP.Text;
				String srvPort = frm.txtPort.Text;

                mListner.Create(ref srvIP, ref srvPort);
				AppendFavorite(ref srvIP, ref srvPort);
			}


		}

		/// <summary>
		/// Opens a COD2 server query window and its tab, the same way as the COD1 query.
		/// </summary>
		private void mnQueryCod2_Click(object sender, System.EventArgs e)
		{
			FormQuery frm = new FormQuery("COD2");
			AddOwnedForm(frm);

			frm.MdiParent = this;
			frm.mParent = this;
			frm.Text = "Servers";
			frm.mGame = "COD2";
			frm.Show();

			tabControl1.DrawMode = TabDrawMode.OwnerDrawFixed;

			TabPage tp = new TabPage("Querying");
			tp.Tag = frm;
			tp.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			tabControl1.TabPages.Add(tp);
			tabControl1.SelectedIndex = (tabControl1.TabPages.Count - 1);

		}

		/// <summary>
		/// Same as the COD1 settings handler but reads and writes the attributes suffixed "COD2".
		/// </summary>
		private void mnPlayerSettingsCOD2_Click(object sender, System.EventArgs e)
		{
            PlayerSettings playerSetting = new PlayerSettings();

            String codPath = "";
            String name = "";
            String password = "";
            String codmaster = "";

            LoadSettings("COD2", ref codPath, ref name, ref password, ref codmaster);

            playerSetting.txtCODPath.Text = codPath;
            playerSetting.txtName.Text = name;
            playerSetting.txtPassword.Text = password;
            playerSetting.txtMaster.Text = codmaster;

            playerSetting.ShowDialog();
            if (playerSetting.DialogResult == System.Windows.Forms.DialogResult.OK)
            {
                SaveSettings("COD2", playerSetting.txtCODPath.Text, playerSetting.txtName.Text, playerSetting.txtPassword.Text, playerSetting.txtMaster.Text);
            }


		}

        /// <summary>
        /// Passing mData by reference means the parser's trimming and reassignments are written
        /// back into the event argument's field.
        /// </summary>
        private void CODDataRec(object sender, System.EventArgs e)
        {
            CODDataEventArgs aEvent = (CODDataEventArgs)e;
            ParseIncomingData( ref aEvent.mData );
        }

        /// <summary>
        /// Reads the first "player" element found anywhere under the root; attribute names carry
        /// the game suffix, as in "codpathCOD2". Arguments whose attribute is missing keep the
        /// value the caller passed in.
        /// </summary>
        public void LoadSettings(String gameName, ref String codPath, ref String name, ref String password, ref String codmaster)
        {
            XmlElement root = this.mFavoritesDoc.DocumentElement;

            // XmlNodeList's indexer yields null when there are no matches, which the check below
            // relies on.
            XmlElement aEle = (XmlElement)root.GetElementsByTagName("player")[0];
            
            if (aEle == null)
                return;

            XmlAttribute attCodPath = (XmlAttribute)aEle.Attributes.GetNamedItem("codpath"+gameName);
            XmlAttribute attName = (XmlAttribute)aEle.Attributes.GetNamedItem("name"+gameName);
            XmlAttribute attPassword = (XmlAttribute)aEle.Attributes.GetNamedItem("password"+gameName);
            XmlAttribute attMaster = (XmlAttribute)aEle.Attributes.GetNamedItem("codmaster"+gameName);

            if (attCodPath != null)
            {
                codPath = attCodPath.Value;
            }

            if (attName != null)
            {
                name = attName.Value;
            }

            if (attPassword != null)
            {
                password = attPassword.Value;
            }

            if (attMaster != null)
            {
                codmaster = attMaster.Value;
            }

        }

        /// <summary>
        /// Creates the player element if it is absent, then updates each of the four attributes in
        /// place or adds it, so repeated saves never duplicate attributes.
        /// </summary>
        private void SaveSettings(String gameName, String codPath, String name, String password, String codmaster)
        {
            XmlElement root = this.mFavoritesDoc.DocumentElement;

            XmlElement aEle = (XmlElement)root.GetElementsByTagName("player")[0];

            if (aEle == null)
            {
                XmlElement xml_player = mFavoritesDoc.CreateElement("player");
                root.AppendChild(xml_player);

                aEle = xml_player;
            }


            XmlAttribute attCodPath = (XmlAttribute)aEle.Attributes.GetNamedItem("codpath" + gameName);
            XmlAttribute attName = (XmlAttribute)aEle.Attributes.GetNamedItem("name" + gameName);
            XmlAttribute attPassword = (XmlAttribute)aEle.Attributes.GetNamedItem("password" + gameName);
            XmlAttribute attCodMaster = (XmlAttribute)aEle.Attributes.GetNamedItem("codmaster" + gameName);

            if (attCodPath != null)
            {
                attCodPath.Value = codPath;
            }
            else
            {
                aEle.SetAttribute("codpath" + gameName, "", codPath);

            }

            if (attName != null)
            {
                attName.Value = name;
            }
            else
            {
                aEle.SetAttribute("name" + gameName, "", name);
            }

           

            if (attCodMaster != null)
            {
                attCodMaster.Value = codmaster;
            }
            else
            {
                aEle.SetAttribute("codmaster" + gameName, "", codmaster);
            }

 
            if (attPassword != null)
            {
                attPassword.Value = password;
            }
            else
            {
                aEle.SetAttribute("password" + gameName, "", password);

            }
            
        }

        private void mnAbout_Click(object sender, System.EventArgs e)
        {
            About frm = new About();
            frm.ShowDialog();



        }


	}
}
