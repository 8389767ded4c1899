/*
 * Browses game servers and keeps what they report in an XML file. Search sends a request to a
 * master server. Its binary reply becomes entries in three parallel queues: command, IP and port.
 * A one-second timer and each parsed reply take one entry at a time and send it through the query
 * listener. Replies are parsed into CoDServerData, checked against the gametype filter, and then
 * either update an existing row or create a new row along with a matching `<server>` element in
 * mQueryServersDoc, which each row holds in its Tag. Selecting a row fetches its players, and the
 * XML document is loaded at construction and written back when the form closes.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using System.IO;

namespace SyreZo
{
	/// <summary>
	/// Summary description for FormQuery.
	/// </summary>
	public class FormQuery : System.Windows.Forms.Form
	{
		/// <summary>
		/// Sort order for listQueried columns: rows whose cell is empty go after all non-empty
		/// ones. Column 7 is compared as integers, so "80" sorts before "120"; the other columns
		/// use culture-sensitive String.Compare on the cell text.
		/// </summary>
		class ListViewItemComparer : IComparer 
        {
			/// <summary>
			/// Subitem index to compare; the default of 0 is the hidden first column.
			/// </summary>
			private int col;
			public ListViewItemComparer()
			{
				col = 0;
			}
			public ListViewItemComparer(int column)
			{
				col = column;
			}
			public int Compare(object x, object y) 
			{
				// With y empty, x goes first (-1) unless x is empty too, in which case the two are
				// equal.
				if(((ListViewItem)y).SubItems[col].Text.Length == 0)
					return ((ListViewItem)x).SubItems[col].Text.Length == 0 ? 0 : -1;

			
				if(((ListViewItem)x).SubItems[col].Text.Length == 0)
					return 1;

				// Ping cells hold milliseconds as text, so both sides are parsed before comparing.
				if(col == 7) // ping
				{
					int ping_x = Convert.ToInt32(((ListViewItem)x).SubItems[col].Text);
					int ping_y = Convert.ToInt32(((ListViewItem)y).SubItems[col].Text);
					if ( ping_x < ping_y ) 
						return -1;
					if ( ping_x > ping_y ) 
							return 1;				
					return 0;

				}


				return String.Compare(((ListViewItem)x).SubItems[col].Text, ((ListViewItem)y).SubItems[col].Text);

			}

		}	 
		
		/// <summary>
		/// Designer container that owns the timer; it is disposed in Dispose.
		/// </summary>
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Provides LoadSettings and DoAddFavorite. This class never assigns it, so the code that
		/// creates the form must set it before Search, Play or Add To List is used.
		/// </summary>
		public Form1 mParent;

		System.Windows.Forms.Button btnQuery;
		System.Windows.Forms.ListView listQueried;
		System.Windows.Forms.ListView listInfo;

		/// <summary>
		/// Together with the next two queues, each pending request is one entry in each queue.
		/// SendQuery dequeues from all three at once, so they must always be enqueued and cleared
		/// together or IPs and commands get out of step.
		/// </summary>
		private System.Collections.Queue mServerCommands;
		private System.Collections.Queue mServerCommandsIPS;
		private System.Collections.Queue mServerCommandsPorts;

		private System.Windows.Forms.Timer tmSendQuery;
		private System.Windows.Forms.Button btnSrvRefresh;
		/// <summary>
		/// Environment.TickCount at the most recent Send. Every reply's ping is measured from this
		/// single timestamp.
		/// </summary>
		private int mLastTime;
		/// <summary>
		/// Its root holds `&lt;server&gt;` elements whose attributes are server variables. Rows in
		/// listQueried point at their element through Tag.
		/// </summary>
		private System.Xml.XmlDocument mQueryServersDoc;
		private System.Windows.Forms.ComboBox cmbFilter;
		private System.Windows.Forms.ContextMenu contextMenuQuery;
		private System.Windows.Forms.MenuItem mnAddToList;
		private System.Windows.Forms.MenuItem mnGetStatus;
		/// <summary>
		/// One of ALL, SD, TDM, HQ or OTHER, copied from cmbFilter.
		/// </summary>
		private string mFavFilter;
		/// <summary>
		/// Kept across replies and handed by reference to CoDDataParser.BufferData.
		/// </summary>
		private string mCommandBuffer;
		/// <summary>
		/// Set by Get Status, so the next status reply is written to a file for Wordpad instead of
		/// the player list. SendToWordPad clears it.
		/// </summary>
		bool mSendToWordPad;
	
		private System.Windows.Forms.MenuItem mnPlay;
		/// <summary>
		/// Load and save use the COD2 file name for any value other than "COD".
		/// </summary>
		public string mGame; // COD or COD2

		/// <summary>
		/// Stops a nested SendQuery call from starting another send while one is in progress.
		/// </summary>
		bool mSendingQuery = false;


		/// <summary>
		/// Receives text replies to getinfo and getStatus; mListnerMaster receives the master
		/// server's binary list.
		/// </summary>
		private RconListner mListnerQuery;
        private RconListner mListnerMaster;


		/// <summary>
		/// InitializeComponent must run first because the later steps use its controls. The columns
		/// must exist before PopulateList fills cells 1 to 8. The document gets an empty root
		/// before loading, so it stays usable when no file is found.
		/// </summary>
		public FormQuery( string game )
		{
			mGame = game;
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			
            mListnerMaster = new RconListner();
            // Binary mode; its data arrives through OnCODBinDataRecieved rather than
            // OnCODDataRecieved.
            mListnerMaster.mBinMode = 1;
            mListnerMaster.OnCODBinDataRecieved += new RconListner.CODBinDataRecieved(this.CODDataRecMaster);

            mListnerQuery = new RconListner();
            mListnerQuery.OnCODDataRecieved += new RconListner.CODDataRecieved(this.CODDataRecQuery);

			// A zero-width first column hides subitem 0, so column indexes 1 to 8 match the
			// subitems. Index 8, the address, is what FindServerInList and the menu handlers read.
			listQueried.Columns.Add("",0,HorizontalAlignment.Left);
			listQueried.Columns.Add("Name",250,HorizontalAlignment.Left);
			listQueried.Columns.Add("Map",120,HorizontalAlignment.Left);
			listQueried.Columns.Add("Clients",70,HorizontalAlignment.Center);
			listQueried.Columns.Add("GT",50,HorizontalAlignment.Center);
			listQueried.Columns.Add("PB",50,HorizontalAlignment.Center);
			listQueried.Columns.Add("Pure",50,HorizontalAlignment.Center);
			listQueried.Columns.Add("Ping",50,HorizontalAlignment.Center);
			listQueried.Columns.Add("Address",80,HorizontalAlignment.Center);

			// Same hidden column, so player name, score and ping land in subitems 1 to 3;
			// RefreshPlayerList rewrites the header of column 1.
			listInfo.Columns.Add("items",0,HorizontalAlignment.Center);
			listInfo.Columns.Add("Name",300,HorizontalAlignment.Left);
			listInfo.Columns.Add("Score",70,HorizontalAlignment.Right);
			listInfo.Columns.Add("Ping",70,HorizontalAlignment.Right);

			mFavFilter = "ALL";
			mServerCommands = new Queue();
			mServerCommandsIPS = new Queue();
			mServerCommandsPorts = new Queue();

			mQueryServersDoc = new XmlDocument();
			// With no resolver, loading never fetches external DTDs or entities.
			mQueryServersDoc.XmlResolver = null;
			XmlElement rootElement = mQueryServersDoc.CreateElement("root");
			mQueryServersDoc.AppendChild(rootElement);

			// Replaces the empty document when the per-game file exists and parses.
			LoadXmlFileQ();

			PopulateList(); 

			mLastTime = 0;

			cmbFilter.Text = "ALL";
			mSendToWordPad = false;
			// Relative path, so the icon is read from the current working directory.
			Icon icon = new Icon("codHQ.ico");
			if ( icon != null)
			{
				this.Icon = icon;
			}
		}

		/// <summary>
		/// Clean up any resources being used.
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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.btnQuery = new System.Windows.Forms.Button();
			this.listInfo = new System.Windows.Forms.ListView();
			this.listQueried = new System.Windows.Forms.ListView();
			this.contextMenuQuery = new System.Windows.Forms.ContextMenu();
			this.mnAddToList = new System.Windows.Forms.MenuItem();
			this.mnGetStatus = new System.Windows.Forms.MenuItem();
			this.mnPlay = new System.Windows.Forms.MenuItem();
			this.tmSendQuery = new System.Windows.Forms.Timer(this.components);
			this.btnSrvRefresh = new System.Windows.Forms.Button();
			this.cmbFilter = new System.Windows.Forms.ComboBox();
			this.SuspendLayout();
			// 
			// btnQuery
			// 
			this.btnQuery.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.btnQuery.Location = new System.Drawing.Point(8, 8);
			this.btnQuery.Name = "btnQuery";
			this.btnQuery.TabIndex = 4;
			this.btnQuery.Text = "Search";
			this.btnQuery.Click += new System.EventHandler(this.btnQuery_Click);
			// 
			// listInfo
			// 
			this.listInfo.BackColor = System.Drawing.Color.LemonChiffon;
			this.listInfo.Cursor = System.Windows.Forms.Cursors.Cross;
			this.listInfo.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.listInfo.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(192)), ((System.Byte)(0)), ((System.Byte)(0)));
			this.listInfo.GridLines = true;
			this.listInfo.Location = new System.Drawing.Point(0, 325);
			this.listInfo.Name = "listInfo";
			this.listInfo.Size = new System.Drawing.Size(680, 216);
			this.listInfo.TabIndex = 6;
			this.listInfo.View = System.Windows.Forms.View.Details;
			// 
			// listQueried
			// 
			this.listQueried.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right | AnchorStyles.Bottom;
			this.listQueried.BackColor = System.Drawing.Color.LemonChiffon;
			this.listQueried.ContextMenu = this.contextMenuQuery;
			this.listQueried.Cursor = System.Windows.Forms.Cursors.Cross;
			this.listQueried.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(192)), ((System.Byte)(0)), ((System.Byte)(0)));
			this.listQueried.FullRowSelect = true;
			this.listQueried.Location = new System.Drawing.Point(0, 48);
			this.listQueried.MultiSelect = false;
			this.listQueried.Name = "listQueried";
			this.listQueried.Size = new System.Drawing.Size(680, 256);
			this.listQueried.Sorting = System.Windows.Forms.SortOrder.Ascending;
			this.listQueried.TabIndex = 7;
			this.listQueried.View = System.Windows.Forms.View.Details;
			this.listQueried.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listQueried_ColumnClick);
			this.listQueried.SelectedIndexChanged += new System.EventHandler(this.listQueried_SelectedIndexChanged);
			// 
			// contextMenuQuery
			// 
			this.contextMenuQuery.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																							  this.mnAddToList,
																							  this.mnGetStatus,
																							  this.mnPlay});
			// 
			// mnAddToList
			// 
			this.mnAddToList.Index = 0;
			this.mnAddToList.Text = "Add To List";
			this.mnAddToList.Click += new System.EventHandler(this.mnAddToList_Click);
			// 
			// mnGetStatus
			// 
			this.mnGetStatus.Index = 1;
			this.mnGetStatus.Text = "Get Status";
			this.mnGetStatus.Click += new System.EventHandler(this.mnGetStatus_Click);
			// 
			// mnPlay
			// 
			this.mnPlay.Index = 2;
			this.mnPlay.Text = "Play On Server";
			this.mnPlay.Click += new System.EventHandler(this.mnPlay_Click);
			// 
			// tmSendQuery
			// 
			this.tmSendQuery.Enabled = true;
			this.tmSendQuery.Interval = 1000;
			this.tmSendQuery.Tick += new System.EventHandler(this.tmSendQuery_Tick);
			// 
			// btnSrvRefresh
			// 
			this.btnSrvRefresh.Location = new System.Drawing.Point(104, 8);
			this.btnSrvRefresh.Name = "btnSrvRefresh";
			this.btnSrvRefresh.Size = new System.Drawing.Size(96, 23);
			this.btnSrvRefresh.TabIndex = 8;
			this.btnSrvRefresh.Text = "Refresh Servers";
			this.btnSrvRefresh.Click += new System.EventHandler(this.btnSrvRefresh_Click);
			// 
			// cmbFilter
			// 
			this.cmbFilter.AllowDrop = true;
			this.cmbFilter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbFilter.Items.AddRange(new object[] {
														   "ALL",
														   "SD",
														   "TDM",
														   "HQ",
														   "OTHER"});
			this.cmbFilter.Location = new System.Drawing.Point(216, 8);
			this.cmbFilter.Name = "cmbFilter";
			this.cmbFilter.Size = new System.Drawing.Size(121, 21);
			this.cmbFilter.TabIndex = 9;
			this.cmbFilter.SelectedIndexChanged += new System.EventHandler(this.cmbFilter_SelectedIndexChanged);
			// 
			// FormQuery
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(680, 541);
			this.Controls.Add(this.cmbFilter);
			this.Controls.Add(this.btnSrvRefresh);
			this.Controls.Add(this.listQueried);
			this.Controls.Add(this.listInfo);
			this.Controls.Add(this.btnQuery);
			this.Name = "FormQuery";
			this.Text = "FormQuery";
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.Closing += new System.ComponentModel.CancelEventHandler(this.FormQuery_Closing);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Stops both listeners and clears pending queries before the tab is removed and the server
		/// list is saved.
		/// </summary>
		private void FormQuery_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			CancelQueryQue();
			CancelMasterQue();
			mListnerQuery.Close();
			mListnerMaster.Close();
			// code that removes the tab:
			Form1 form = (Form1)this.MdiParent;
			// Removes whichever tab is currently selected in the parent's tabControl1.
			form.tabControl1.TabPages.RemoveAt(form.tabControl1.SelectedIndex);

			SaveXmlFile();
		}

		/// <summary>
		/// Handles one text reply from the query listener. It strips and buffers the text,
		/// identifies the command, and then either merges server info into the list and XML or
		/// shows a status reply. A true result from BufferData ends the call before any parsing.
		/// </summary>
		private void ParseIncomingDataQuery(ref string dataReceived, string address)
		{
			CoDServerData serverData = new CoDServerData();

			CoDDataParser.RemovePrint(ref dataReceived);

			// Buffer data if needed
			if(CoDDataParser.BufferData(ref dataReceived, ref mCommandBuffer))
				return;
				
			// Remove tailing data
			CoDDataParser.RemovePrint(ref dataReceived);

			// parse Command
			CoDDataParser.CodCommands cmd = CoDDataParser.GetCommand(ref dataReceived);
			// Reply to getinfo; "infoResponse" is 12 characters, hence the Substring offset.
			if(cmd == CoDDataParser.CodCommands.COD_INFO)
			{
				if(dataReceived.StartsWith("infoResponse"))
					dataReceived = dataReceived.Substring(12,dataReceived.Length -12);
				int offset = 0;
				CoDDataParser.SkipFeeds(ref dataReceived, ref offset);
				dataReceived = dataReceived.Substring(offset, dataReceived.Length - offset);
				CoDDataParser.ParseInfo(ref dataReceived,ref serverData);
				// Round trip since the last Send, e.g. sent at 50000 ms and answered at 50085 ms
				// gives "85".
				string ping = Convert.ToString(Environment.TickCount - mLastTime);
				serverData.mVariables["ping"]  = ping;
				// A filtered-out reply returns before SendQuery, so the next queued query waits
				// for the timer tick.
				if(!PassingFilter(ref serverData))
					return;

				// Matched by exact address text in column 8. An existing row gets its XML
				// attributes updated first and is then redrawn from them; Gray marks a server that
				// answered again.
				ListViewItem foundItem = this.FindServerInList(address);					
				if(foundItem != null)
				{
					UpdateItem((XmlNode)foundItem.Tag,ref serverData, address);
					UpdateItem(ref foundItem, address);
					foundItem.BackColor = Color.Gray;
				}
				else
				{
					ListViewItem newItem = new ListViewItem();
					// Adds the cells and appends a new `<server>` element to the document;
					// LightGray marks a newly found server.
					CreateItem(serverData, ref newItem, address);
					 newItem.BackColor = Color.LightGray;
					listQueried.Items.Add(newItem);
				}

				// Chains the next queued query right away instead of waiting up to a second for
				// the timer.
				SendQuery();

			} // end if CoD info
			else if(cmd == CoDDataParser.CodCommands.COD_INFOSTATUS)
			{
				// Reply to getStatus, with player lines. The players are cleared before
				// ParseInfoStatus fills them.
				int offset = 0;
				CoDDataParser.SkipFeeds(ref dataReceived, ref offset);
				dataReceived = dataReceived.Substring(offset, dataReceived.Length - offset);
				serverData.mPlayers.Clear();
				CoDDataParser.ParseInfoStatus(ref dataReceived,ref serverData);

				string ping = Convert.ToString(Environment.TickCount - mLastTime);
				serverData.mVariables["ping"]  = ping;

				// Flag set by Get Status: the whole reply goes to a text file and the list is left
				// alone.
				if(mSendToWordPad == true)
				{
					SendServerDataToWordPad(ref serverData);
				}
				else
				{
					ListViewItem foundItem = this.FindServerInList(address);
					if(foundItem != null)
					{
						UpdateItem((XmlNode)foundItem.Tag,ref serverData, address);
						UpdateItem(ref foundItem, address);
						foundItem.BackColor = Color.Gray;
					}

					// Runs even when the address has no row, so the player list always shows the
					// latest status reply.
					RefreshPlayerList(serverData);
				}

				SendQuery();


			} // end if CoD infostatus
		} // end parse incoming

		/// <summary>
		/// Reads the master server's binary list. It skips the first 20 bytes and then reads 7-byte
		/// records: the first byte is ignored, the next four are the IPv4 octets and the last two
		/// are the port, high byte first. Each record queues one getinfo query.
		/// </summary>
		private void ParseIncomingDataMaster(ref byte[] bytes, string address)
		{
			for(int i = 20;i<bytes.Length; i += 7)
			{
				// Drops a trailing record that lacks all 7 bytes (i + 6 must be a valid index).
				if(i < bytes.Length - 6)
				{
					string ip = bytes[i+1] + "." + bytes[i+2] + "."+ bytes[i+3] + "." + bytes[i+4];
					// For example, bytes 78 and 32 give 78 * 256 + 32 = 20000.
					int num_port = bytes[i+5] * 256 + bytes[i+6];
					string port = Convert.ToString(num_port);
					mServerCommands.Enqueue("getinfo xxx");
					mServerCommandsIPS.Enqueue(ip);
					mServerCommandsPorts.Enqueue(port);
				}
			}
		}

		/// <summary>
		/// Acts as a toggle. While the master listener is active, a click stops the search.
		/// Otherwise it connects to the per-game default master, which Settings can override, sends
		/// getservers and relabels the button Stop.
		/// </summary>
		private void btnQuery_Click(object sender, System.EventArgs e)
		{
			if(mListnerMaster.IsActive())
			{
				CancelMasterQue();
				return;
			}        

            if(mGame == "COD")
            {
			    // Defaults used when Settings holds no usable host:port.
			    string ip   = "63.146.124.59";
			    string port = "20510";
			    SetMasterFromSettings(ref ip, ref port);

                // create the master connection
			    mListnerMaster.Create(ref ip, ref port);
    			
			    // send the command to the master server
			    string data	= "getservers 6 full empty";
			    mListnerMaster.Send(data);
            }
            else if(mGame == "COD2")
            {
                string ip   = "63.146.124.40";
                string port = "20710";
                SetMasterFromSettings(ref ip, ref port);

                // create the master connection
                mListnerMaster.Create(ref ip, ref port);
    			
                // send the command to the master server
                string data	= "getservers 115 full empty";
                mListnerMaster.Send(data);
            }


			// CancelMasterQue restores "Search" when the search is stopped.
			btnQuery.Text = "Stop";
			
		}

		// the master server saved in Settings ("host:port"), when one is set
		private void SetMasterFromSettings(ref string ip, ref string port)
		{
			// Only the master value is used; the other settings are discarded.
			string codPath = "", name = "", password = "", codmaster = "";
			mParent.LoadSettings(mGame, ref codPath, ref name, ref password, ref codmaster);
			// LastIndexOf keeps everything before the final colon as the host, e.g. "abc:123"
			// gives ip "abc" and port "123". An empty value, no colon or a leading colon leaves
			// the defaults unchanged.
			int split = codmaster.LastIndexOf(':');
			if (split > 0)
			{
				ip = codmaster.Substring(0, split);
				port = codmaster.Substring(split + 1);
			}
		}

		private void lstQueried_SelectedIndexChanged(object sender, System.EventArgs e)
		{
		
		}

		/// <summary>
		/// Every 1000 ms, sends at most one queued query.
		/// </summary>
		private void tmSendQuery_Tick(object sender, System.EventArgs e)
		{
			SendQuery();
		}

		/// <summary>
		/// Takes one request from the queues, opens the query listener on its ip and port, stamps
		/// mLastTime and sends the command. Only mServerCommands.Count is checked, relying on the
		/// three queues having equal lengths.
		/// </summary>
		private void SendQuery()
		{
			if(mSendingQuery)
				return;
			mSendingQuery = true;
			if(mServerCommands.Count > 0)
			{
				string ip = mServerCommandsIPS.Dequeue().ToString();
				string port = mServerCommandsPorts.Dequeue().ToString();
		
				mListnerQuery.Create(ref ip, ref port);
				string command = mServerCommands.Dequeue().ToString();
				// Set right before Send so the ping excludes the time Create takes.
				mLastTime = Environment.TickCount;
				mListnerQuery.Send(command);

			}
			mSendingQuery = false;
		}

		/// <summary>
		/// Loads the per-game server list. A missing file returns silently and leaves the empty
		/// root. A parse error shows a message and resets to `&lt;root/&gt;`.
		/// </summary>
		private void LoadXmlFileQ()
		{
			string fileName;
			if(mGame == "COD")
				fileName = "cfg/rconQueryServers.xml";
			else
				fileName = "cfg/QueryServersCOD2.xml";
		
			if(!File.Exists(fileName))
				return;
			// Opened without sharing, so the file cannot be opened elsewhere while it is read.
			FileStream file = File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.None) ;
			if(file == null)
				return;

			byte[] bytes = new byte[file.Length];
			file.Read(bytes,0, (int)file.Length);
			file.Close();

			// ASCII decoding turns any byte above 127 into '?'.
			string inTxt = System.Text.Encoding.ASCII.GetString(bytes);
			try
	
			{
	
				Cursor cursor = this.Cursor;
				this.Cursor = Cursors.WaitCursor;
				mQueryServersDoc.LoadXml(inTxt);
				this.Cursor = cursor;
			}

			catch(XmlException ex)
			{
				MessageBox.Show(fileName + ": " + ex.Message, "Error Occured", MessageBoxButtons.OK, MessageBoxIcon.Information);
				mQueryServersDoc.LoadXml("<root/>");
				this.Cursor = Cursors.Default;
			}
			
			
		}

		/// <summary>
		/// Rebuilds listQueried from the XML, using only `&lt;server&gt;` children that pass the
		/// current filter. Rows are drawn from the stored attributes, not from live replies.
		/// </summary>
		private void PopulateList()
		{
			Cursor cursor = this.Cursor;
			this.Cursor = Cursors.WaitCursor;
			
			listQueried.Items.Clear();
			
			XmlNode node = mQueryServersDoc.DocumentElement;
			
			for(int i = 0; i < node.ChildNodes.Count; i++)
			{
				XmlNode child = node.ChildNodes[i];
				if(child.Name != "server")
					continue;
				if(!PassingFilter(ref child))
					continue;
				ListViewItem browserItem = new ListViewItem();
				// A new item has only subitem 0; adding 8 empty ones creates indexes 1 to 8 for
				// UpdateItem to fill.
				for(int k = 0; k < 8; k++)
					browserItem.SubItems.Add("");
				browserItem.Tag = child;
				UpdateItem(ref browserItem, "");
				listQueried.Items.Add(browserItem);				
			}			
			
			this.Cursor = cursor;
		}

		/// <summary>
		/// Redraws a row from the attributes of its Tag element. A missing name or map shows " "
		/// and a missing address shows "----". Missing gametype, pb, pure or ping leave the cell as
		/// it was. Clients default per part, so clients="12" with no sv_maxclients shows "12/0".
		/// Rows without a Tag are left untouched.
		/// </summary>
		private void UpdateItem(ref ListViewItem item, string address)
		{
			XmlNode node = (XmlNode)item.Tag;
			if(node == null)
				return;

			XmlNode childNode = node.Attributes.GetNamedItem("sv_hostname");
			if(childNode == null)
				item.SubItems[1].Text = " ";
			else
			{
				item.SubItems[1].Text = CoDDataParser.RemoveColors(childNode.Value);

			}

			childNode = node.Attributes.GetNamedItem("mapname");
			if(childNode == null)
				item.SubItems[2].Text = " ";
			else
			{
				item.SubItems[2].Text = CoDDataParser.RemoveColors(childNode.Value);
			}


			// clients
			childNode = node.Attributes.GetNamedItem("clients");
			string clientsValue = "0";
			string maxClientsValue = "0";
			if(childNode != null)
				clientsValue = childNode.Value;
			childNode = node.Attributes.GetNamedItem("sv_maxclients");
			if(childNode != null)
				maxClientsValue = childNode.Value;
			item.SubItems[3].Text = clientsValue + "/" + maxClientsValue;

			// gametype
			childNode = node.Attributes.GetNamedItem("g_gametype");
			if(childNode != null)
			{
				item.SubItems[4].Text = childNode.Value;
			}

			// pb
			childNode = node.Attributes.GetNamedItem("pb");
			if(childNode != null)
			{
				item.SubItems[5].Text = childNode.Value;
			}

			// pure
			childNode = node.Attributes.GetNamedItem("pure");
			if(childNode != null)
			{
				item.SubItems[6].Text = childNode.Value;
			}

			// ping
			childNode = node.Attributes.GetNamedItem("ping");
			if(childNode != null)
			{
				item.SubItems[7].Text = childNode.Value;
			}

			// Address
			childNode = node.Attributes.GetNamedItem("address");			
			if(childNode == null)
			{
				item.SubItems[8].Text = "----";
			}
			else
			{
				item.SubItems[8].Text = childNode.Value;
			}

		}


		/// <summary>
		/// Writes the document to the per-game file. The old file is first copied to .bak
		/// (overwriting any previous backup) and deleted; failures there are ignored and the write
		/// goes ahead.
		/// </summary>
		private void SaveXmlFile()
		{
			string fileName;
			if(mGame == "COD")
				fileName = "cfg/rconQueryServers.xml";
			else
				fileName = "cfg/QueryServersCOD2.xml";

			if(File.Exists(fileName))
			{
				try
				{
				File.Copy(fileName,fileName + ".bak",true);
				File.Delete(fileName);
				}
				catch
				{}
			}

			FileStream file = File.Open(fileName, FileMode.Create, FileAccess.Write, FileShare.None) ;
			// ASCII encoding turns any non-ASCII character, such as in a host name, into '?'.
			byte[] bytes = System.Text.Encoding.ASCII.GetBytes(mQueryServersDoc.InnerXml);
			file.Write(bytes,0,mQueryServersDoc.OuterXml.Length);
			
			file.Close();
		
		}

		/// <summary>
		/// Builds a new row's cells 1 to 8 in column order and appends a matching `&lt;server&gt;`
		/// element. mVariables must contain sv_hostname and mapname, because ToString is called on
		/// them directly. The other keys are optional and default to empty, or "0" for clients.
		/// </summary>
		private void CreateItem(CoDServerData serverData, ref ListViewItem item, string address)
		{
			string name = serverData.mVariables["sv_hostname"].ToString();
			item.SubItems.Add(CoDDataParser.RemoveColors(name));
			item.SubItems.Add(serverData.mVariables["mapname"].ToString());

			string clients;
			if(serverData.mVariables["clients"] == null)
				clients = "0";
			else
				clients = serverData.mVariables["clients"].ToString();
			// With no sv_maxclients the maximum shows as 0, e.g. "7/0".
			string maxClients = clients + "/0";
			if(serverData.mVariables["sv_maxclients"] != null)
				maxClients = clients + "/" + serverData.mVariables["sv_maxclients"].ToString();			
			item.SubItems.Add(maxClients);			

			//gametype
			string gameType = "";
			if(serverData.mVariables["g_gametype"] != null)
				gameType = serverData.mVariables["g_gametype"].ToString();			
			item.SubItems.Add(gameType);			

			// pb
			string pb = "";
			if(serverData.mVariables["pb"] != null)
				pb = serverData.mVariables["pb"].ToString();			
			item.SubItems.Add(pb);			

			// PURE
			string pure = "";
			if(serverData.mVariables["pure"] != null)
				pure = serverData.mVariables["pure"].ToString();
			item.SubItems.Add(pure);

			// PING
			string ping = "";
			if(serverData.mVariables["ping"] != null)
				ping = serverData.mVariables["ping"].ToString();
			item.SubItems.Add(ping);			


			// Address
			item.SubItems.Add(address);



			XmlElement thisSrv = mQueryServersDoc.CreateElement("server");
			// Stored first so PopulateList and UpdateItem can show the address column after a
			// reload.
			thisSrv.SetAttribute("address","",address); // this is de addres

			// Leading dots are trimmed from names and values. Names that are empty or start with a
			// character from '0' to '@' (digits and : ; < = > ? @) are skipped. Spaces, '&', ','
			// and '.' become '_', and EncodeLocalName escapes anything else invalid, so ".sv
			// hostname" becomes "sv_hostname".
			IDictionaryEnumerator varEnumer = serverData.mVariables.GetEnumerator();
			string aName;
			string aValue;
			while(varEnumer.MoveNext())
			{
				aName = Convert.ToString(varEnumer.Key).TrimStart(new char[]{'.'});
				aValue = Convert.ToString(varEnumer.Value).TrimStart(new char[]{'.'});
				// the names UpdateItem gives, so that no char DENIES a succesfull SetAttribute
				if(aName.Length > 0 && !(aName[0] >= '0' && aName[0] < 'A'))
					thisSrv.SetAttribute(XmlConvert.EncodeLocalName(aName.Replace(' ', '_').Replace('&', '_').Replace(',', '_').Replace('.', '_')), aValue);
			}

			// Links the row to its element; UpdateItem and a later rebuild read the row's data
			// through this.
			item.Tag = thisSrv;

			XmlNode xmlDocRoot = mQueryServersDoc.DocumentElement;
			xmlDocRoot.AppendChild(thisSrv);
		}

		/// <summary>
		/// Returns the first row whose address cell equals the given text exactly, or null. The
		/// search is linear over all rows.
		/// </summary>
		private ListViewItem FindServerInList(string address)
		{
			for(int i = 0; i < this.listQueried.Items.Count; i++)
			{
				ListViewItem item = listQueried.Items[i];
				string itemAddress = item.SubItems[8].Text;
				if(itemAddress == address)
					return item;
			}

			return null;
		}

		/// <summary>
		/// Shows players for the clicked server: it drops every pending query, queues one getStatus
		/// and sends it at once. The reply reaches the COD_INFOSTATUS branch.
		/// </summary>
		private void listQueried_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(listQueried.SelectedItems.Count == 0)
				return;

			ListViewItem selItem = listQueried.SelectedItems[0];
			if(selItem == null)
				return;

			string address = selItem.SubItems[8].Text;
			char[] delimiters = new char[]{'|',':'};
			// Splits on ':' or '|', so "host:1234" gives ["host", "1234"]. Rows that fail the
			// host/port check below are ignored.
			string[] addressTokens = address.Split(delimiters);
			if(addressTokens.Length < 2 || addressTokens[0].Length == 0 || addressTokens[1].Length == 1)
				return;

			this.CancelQueryQue();

			mServerCommands.Enqueue("getStatus");
			mServerCommandsIPS.Enqueue(addressTokens[0]);
			mServerCommandsPorts.Enqueue(addressTokens[1]);		
			SendQuery();

		}

		/// <summary>
		/// Fills listInfo from a status reply, with the header set to "Players:" plus count/max. A
		/// full server turns the list red, an empty one gray and any other green; for example, 5 of
		/// 20 shows "Players:5/20" on green. Without sv_maxclients the list is left empty and the
		/// header unchanged.
		/// </summary>
		private void RefreshPlayerList(CoDServerData serverData)
		{
			listInfo.BeginUpdate();
			listInfo.Items.Clear();
			ColumnHeader colHead = listInfo.Columns[1];
			string headerText = "Players:";
			
			if(serverData.mVariables["sv_maxclients"] == null)
			{
				listInfo.EndUpdate();
				return;
			}

			string maxpl = serverData.mVariables["sv_maxclients"].ToString();
			if(maxpl.Length > 0)
			{
				headerText= headerText+serverData.mPlayers.Count + "/" + maxpl;

				// sv_maxclients must be numeric text here.
				if(serverData.mPlayers.Count >= Convert.ToInt32(maxpl))
				{
					listInfo.ForeColor = Color.White;
					listInfo.BackColor = Color.Red;
				}
				else if(serverData.mPlayers.Count == 0)
				{
					listInfo.ForeColor = Color.DarkRed;
					listInfo.BackColor = Color.LightGray;
				}
				else
				{
					listInfo.ForeColor = Color.Black;
					listInfo.BackColor = Color.LimeGreen;
				}

			}
			
			colHead.Text = headerText;

			for(int i = 0; i < serverData.mPlayers.Count; i++)
			{
				ListViewItem item = new ListViewItem();
				CoDServerPlayer player = (CoDServerPlayer)serverData.mPlayers[i];
				// Cells go into subitems 1 to 3 behind the hidden empty column.
				item.SubItems.Add(CoDDataParser.RemoveColors(ref player.mName));
				item.SubItems.Add(Convert.ToString(player.mScore));
				item.SubItems.Add(Convert.ToString(player.mPing));
				listInfo.Items.Add(item);
			}


			listInfo.EndUpdate();

		}

		/// <summary>
		/// Merges a reply into an existing `&lt;server&gt;` element using the same name rules as
		/// CreateItem. Matching attributes are overwritten, and attributes the reply lacks keep
		/// their earlier values.
		/// </summary>
		private void UpdateItem(XmlNode node, ref CoDServerData serverData, string address)
		{
			bool hasClients = false;
			XmlElement element = (XmlElement)node;
			IDictionaryEnumerator varEnumer = serverData.mVariables.GetEnumerator();
			while(varEnumer.MoveNext())
			{
				string aName = Convert.ToString(varEnumer.Key).TrimStart(new char[]{'.'});
				string aValue = Convert.ToString(varEnumer.Value).TrimStart(new char[]{'.'});
				
				if(aName.Length > 0 && !(aName[0] >= '0' && aName[0] < 'A'))
				{
					// remove some chars, that could DENY a succesfull SetAttribute
					aName = aName.Replace(' ', '_');
					aName = aName.Replace('&', '_');
					aName = aName.Replace(',', '_');
					aName = aName.Replace('.', '_');
					element.SetAttribute(XmlConvert.EncodeLocalName(aName), aValue);
					// Compared after the character replacements but before encoding.
					if(aName == "clients")
						hasClients = true;

				}
			}

			// hack to make sure we store clients
			if(!hasClients)
				element.SetAttribute("clients", serverData.mPlayers.Count.ToString());

		}

		/// <summary>
		/// Gametype filter for live replies: ALL passes everything, even without g_gametype.
		/// Otherwise a missing gametype fails and the values must be exactly "sd", "tdm" or "hq";
		/// OTHER passes any other value. Unknown filter text fails.
		/// </summary>
		private bool PassingFilter(ref CoDServerData serverData)
		{
		
			if(mFavFilter == "ALL")
				return true;

			if(serverData.mVariables["g_gametype"] == null)
				return false;
			string type = serverData.mVariables["g_gametype"].ToString();
			if(mFavFilter == "SD")
			{
				if(type == "sd")
					return true;
				return false;
			}
			if(mFavFilter == "TDM")
			{
				if(type == "tdm")
					return true;
				return false;
			}
			if(mFavFilter == "HQ")
			{
				if(type == "hq")
					return true;
				return false;
			}
			if(mFavFilter == "OTHER")
			{
				if((type == "hq") || (type == "sd") || (type == "tdm"))
					return false;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Redraws from the saved XML, so a filter change needs no new queries.
		/// </summary>
		private void cmbFilter_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			mFavFilter = this.cmbFilter.Text;
			PopulateList();
		}

		/// <summary>
		/// Same rules as the CoDServerData overload, read from the g_gametype attribute. The two
		/// must agree so rebuilt rows and live replies are filtered alike.
		/// </summary>
		private bool PassingFilter(ref XmlNode node)
		{
			if(mFavFilter == "ALL")
				return true;

				
			XmlNode childNode = node.Attributes.GetNamedItem("g_gametype");
			if(childNode == null)
				return false;
			string type = childNode.Value;
			if(mFavFilter == "SD")
			{
				if(type == "sd")
					return true;
				return false;
			}
			if(mFavFilter == "TDM")
			{
				if(type == "tdm")
					return true;
				return false;
			}
			if(mFavFilter == "HQ")
			{
				if(type == "hq")
					return true;
				return false;
			}
			if(mFavFilter == "OTHER")
			{
				if((type == "hq") || (type == "sd") || (type == "tdm"))
					return false;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Cancels the query listener, ignoring any exception, and empties all three queues
		/// together.
		/// </summary>
		private void CancelQueryQue()
		{
			try
			{
				this.mListnerQuery.Cancel();
			}
			catch
			{
			}
			mServerCommands.Clear();
			mServerCommandsIPS.Clear();
			mServerCommandsPorts.Clear();
		}

		/// <summary>
		/// Stops an active master search and relabels the button. It also clears the queues, which
		/// drops any getinfo queries already queued from the master list or a refresh.
		/// </summary>
		private void CancelMasterQue()
		{
			try
			{
				if(mListnerMaster.IsActive())
				{
					this.mListnerMaster.Cancel();
					this.btnQuery.Text = "Search";
					this.mListnerMaster.Cancel();
				}
			}
			catch
			{
			}
			mServerCommands.Clear();
			mServerCommandsIPS.Clear();
			mServerCommandsPorts.Clear();
		}

		/// <summary>
		/// Replaces pending work with one getInfo for each visible row. Only rows passing the
		/// current filter are listed, so only those are refreshed. Nothing is sent here; the timer
		/// and the reply chain in ParseIncomingDataQuery drain the queue.
		/// </summary>
		private void btnSrvRefresh_Click(object sender, System.EventArgs e)
		{
			this.CancelQueryQue();
			for(int i = 0; i < this.listQueried.Items.Count;i++)
			{
				ListViewItem item = listQueried.Items[i];
				string address = item.SubItems[8].Text;
				char[] delimiters = new char[]{'|',':'};
				string[] addressTokens = address.Split(delimiters);
				if(addressTokens.Length < 2 || addressTokens[0].Length == 0 || addressTokens[1].Length == 1)
					continue;

				mServerCommands.Enqueue("getInfo");
				mServerCommandsIPS.Enqueue(addressTokens[0]);
				mServerCommandsPorts.Enqueue(addressTokens[1]);		

			} // end for
		}// end refresh

		private void mnGetData_Click(object sender, System.EventArgs e)
		{
		
		}

		/// <summary>
		/// Passes the selected row's host and port to the parent's favorites.
		/// </summary>
		private void mnAddToList_Click(object sender, System.EventArgs e)
		{

			if(listQueried.SelectedItems.Count == 0)
				return;

			ListViewItem selItem = listQueried.SelectedItems[0];
			if(selItem == null)
				return;

			string address = selItem.SubItems[8].Text;
			char[] delimiters = new char[]{'|',':'};
			string[] addressTokens = address.Split(delimiters);
			if(addressTokens.Length < 2 || addressTokens[0].Length == 0 || addressTokens[1].Length == 1)
				return;

			string IP = addressTokens[0];
			string PORT = addressTokens[1];
			mParent.DoAddFavorite(ref IP, ref PORT);

		}

		/// <summary>
		/// Queues a getStatus whose reply goes to Wordpad. SendQuery is not called, so the next
		/// timer tick sends it.
		/// </summary>
		private void mnGetStatus_Click(object sender, System.EventArgs e)
		{
			if(listQueried.SelectedItems.Count == 0)
				return;

			ListViewItem selItem = listQueried.SelectedItems[0];
			if(selItem == null)
				return;

			string address = selItem.SubItems[8].Text;
			char[] delimiters = new char[]{'|',':'};
			string[] addressTokens = address.Split(delimiters);
			if(addressTokens.Length < 2 || addressTokens[0].Length == 0 || addressTokens[1].Length == 1)
				return;

			this.CancelQueryQue();
			// Whichever status reply arrives next, from any address, is routed to the file.
			mSendToWordPad = true;

			mServerCommands.Enqueue("getStatus");
			mServerCommandsIPS.Enqueue(addressTokens[0]);
			mServerCommandsPorts.Enqueue(addressTokens[1]);		
		}


		/// <summary>
		/// Writes reason, a blank line and data to an unused file name in logs/ and opens it in
		/// Wordpad. For example, prefix "srv" and random value 12345 give "logs/srv12345.txt".
		/// Random values are retried until the name doesn't exist.
		/// </summary>
		private void SendToWordPad(string reason, string prefix, ref string data)
		{
			Random rnd = new Random();
			int rndVal;
			string fileName;
			do
			{
				rndVal = rnd.Next();
				fileName = "logs/" + prefix + Convert.ToString(rndVal) + ".txt";
			}while(File.Exists(fileName));

			FileStream file = File.Create(fileName);
			string outData = reason + "\n\n" + data;
			byte[] bytes = System.Text.Encoding.ASCII.GetBytes(outData);
			file.Write(bytes,0, bytes.Length);
			file.Close();

			System.Diagnostics.Process.Start("Wordpad", fileName);
			mSendToWordPad = false;

		}
		
		/// <summary>
		/// Formats a status reply as text: first one tab-separated line per player (name, score,
		/// ping), then one line per server variable.
		/// </summary>
		private void SendServerDataToWordPad(ref CoDServerData data)
		{
			IDictionaryEnumerator varEnumer = data.mVariables.GetEnumerator();

			string statusText = "";

			// Playerss
			statusText += " Players \n";
			for(int p = 0; p < data.mPlayers.Count;p++)
			{
				CoDServerPlayer player = (CoDServerPlayer)data.mPlayers[p];
				statusText = statusText + CoDDataParser.RemoveColors(ref player.mName) + "\t\t\t\t";
				statusText = statusText + Convert.ToString(player.mScore) + "\t\t";
				statusText = statusText + Convert.ToString(player.mPing) + "\n";
			}

			// parameters

			statusText += " Vars \n";
			while(varEnumer.MoveNext())
			{
				string aName = Convert.ToString(varEnumer.Key);
				statusText = statusText + aName + "\t\t\t\t\t";
				string aValue = Convert.ToString(varEnumer.Value);
				statusText = statusText + aValue + "\n";
			}

			SendToWordPad("ServData", "srv", ref statusText);
		}

		/// <summary>
		/// Starts the configured game executable with name, password and +connect set to the row's
		/// address text. The working directory is the executable's folder, e.g. "C:\Games\run.exe"
		/// runs in "C:\Games". A path with no backslash returns without launching, and a launch
		/// failure is shown in a message box.
		/// </summary>
		private void mnPlay_Click(object sender, System.EventArgs e)
		{
		
			if(listQueried.SelectedItems.Count == 0)
				return;
			ListViewItem selItem = listQueried.SelectedItems[0];
			if(selItem == null)
				return;

			string address = selItem.SubItems[8].Text;

			string executable = "", playerName = "", password = "", codmaster = "";

			//  load settings
			if(mGame == "COD")
				mParent.LoadSettings("COD", ref executable, ref playerName, ref password, ref codmaster);
			else
				mParent.LoadSettings("COD2", ref executable, ref playerName, ref password, ref codmaster);

			string arguments = "+name " + playerName + " +password " + password + " +connect " + address ;
			System.Diagnostics.ProcessStartInfo exeInfo = new System.Diagnostics.ProcessStartInfo(executable);

			int pos = executable.LastIndexOf('\\');
			if(pos == -1)
				return;

			exeInfo.WorkingDirectory = executable.Substring(0, pos);
			exeInfo.Arguments = arguments;
			try
			{
				System.Diagnostics.Process.Start(exeInfo);
			}
			catch(Exception ex)
			{
				MessageBox.Show(executable + ": " + ex.Message, "Error Occured", MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
		}

		/// <summary>
		/// Casts to the text event arguments and passes mData by reference, so the parser's edits
		/// land in the event object.
		/// </summary>
		private void CODDataRecQuery(object sender, System.EventArgs e)
		{
			CODDataEventArgs data = (CODDataEventArgs)e;
			ParseIncomingDataQuery(ref data.mData, data.mAddress);
		}

		/// <summary>
		/// Casts to the binary event arguments raised by the master listener.
		/// </summary>
		private void CODDataRecMaster(object sender, System.EventArgs e)
		{
			CODBinDataEventArgs data = (CODBinDataEventArgs)e;
			ParseIncomingDataMaster(ref data.mData, data.mAddress);
		}

		/// <summary>
		/// Each click sorts ascending by the clicked column; clicking the same column again gives
		/// the same order.
		/// </summary>
		private void listQueried_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e)
		{
			 // Set the ListViewItemSorter property to a new ListViewItemComparer object.
			listQueried.ListViewItemSorter = new  FormQuery.ListViewItemComparer(e.Column);
			// Call the sort method to manually sort.
			this.listQueried.Sort();
		}
	}
} // end namespace
