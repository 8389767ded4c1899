/*
 * Runs one server-administration window. It opens a listener to the entered address and port, then
 * builds text commands into a queue that a one-second timer sends one at a time. Each reply comes
 * back through the listener's event, is echoed into the console box, classified by CoDDataParser
 * and routed to the server info, players, maps, rotation or cfg tabs. mServerData holds the parsed
 * variables and players that several handlers read. mProtocol picks map file extensions and
 * password cvar names. mFirstInit triggers a single batch of follow-up requests after the first
 * status reply.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.IO;
using System.Diagnostics;
using System.Text;
using System.Collections.Generic;


namespace SyreZo
{
	/// <summary>
	/// Summary description for NewConnection.
	/// </summary>
	public class NewConnection : System.Windows.Forms.Form
	{
		
		/// <summary>
		/// Used only by CODDataRec, which sends a raw window message to the console box's handle
		/// after each reply is appended.
		/// </summary>
		[DllImport("User32.dll")] 
		private static extern int SendMessage(IntPtr hWnd, uint Msg, uint wParam, uint lparam); 
		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.TabPage tabPage1;
		public System.Windows.Forms.TextBox txtPort;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		public System.Windows.Forms.TextBox txtIP;
		private System.Windows.Forms.TextBox txtPassword;
		private System.Windows.Forms.Button btnConnect;
		private System.Windows.Forms.RichTextBox rtbConsole;
		private System.Windows.Forms.TabPage tabPage3;
		private System.Windows.Forms.TabPage tabPage4;
		private System.Windows.Forms.TabPage tabPage6;
		private System.Windows.Forms.TextBox txtConsole;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Button btnPopulateMapRotation;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.TabPage tabPage2;
		/// <summary>
		/// Stays true until the first COD_INFOSTATUS reply has been handled; that reply then queues
		/// the cfg, map and rotation requests once.
		/// </summary>
		private bool mFirstInit = true;
		// server data object
		CoDServerData mServerData;
		private System.Windows.Forms.ListView listView1;
		private System.Windows.Forms.TabPage tabPage5;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.Label label12;
		private System.Windows.Forms.Button btnRunSelectedMap;
		private System.Windows.Forms.Button btnRunDefaultMap;
		private System.Windows.Forms.Button btnMapRestart;
		private System.Windows.Forms.Button btnMapRotate;
		private System.Windows.Forms.Button btnPopulateMaps;
		private System.Windows.Forms.TextBox txtDefaultMap;
		private System.Windows.Forms.TextBox txtCurrentMap;
		private System.Windows.Forms.ListBox lsbMaps;
		private System.Windows.Forms.Timer tmSend;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.TextBox txtCurrentMapRotation;
		private System.Windows.Forms.TextBox txtNewMapRotation;
		private System.Windows.Forms.Button btnSendNewRotation;
		private System.Windows.Forms.Button btnCopyCurrent;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.RadioButton rbHQ;
		private System.Windows.Forms.RadioButton rbDM;
		private System.Windows.Forms.RadioButton rbSD;
		private System.Windows.Forms.RadioButton rbRET;
		private System.Windows.Forms.RadioButton rbBEL;
		private System.Windows.Forms.RadioButton rbTDM;
		private System.Windows.Forms.Button btnClear;
		private System.Windows.Forms.Button btnPopulatePlayers;
		private System.Windows.Forms.Button btnPlayerInfo;
		private System.Windows.Forms.Button btnPlayerKick;
		private System.Windows.Forms.Button btnPlayerTempBan;
		private System.Windows.Forms.Button btnPlayerBan;
		/// <summary>
		/// FIFO of finished command strings. SendToServer fills it and tmSend_Tick removes one
		/// entry per tick, so commands go out in the order they were queued.
		/// </summary>
		private System.Collections.Queue mServerCommands;
		private System.Windows.Forms.ListView lsvServerInfo;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.GroupBox groupBox4;
		/// <summary>
		/// Set to true only by EnablePBControls and never reset here. While true, kick and ban use
		/// slot-number commands instead of name-based ones.
		/// </summary>
		private bool mPBEnabled;
		private System.Windows.Forms.Button btnGetSS;
		private System.Windows.Forms.Button btnGetBanList;
		private System.Windows.Forms.Button btnGetCVARList;
		private System.Windows.Forms.Button btnGetPlayers;
		/// <summary>
		/// Set by the three PB list buttons. The next reply containing "PB-Admin" is written to a
		/// log file and the flag is cleared, so each button press produces at most one file.
		/// </summary>
		private bool mShowPBAdminData;
		public Form1 mParent;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.Button btnExecute;
		private System.Windows.Forms.GroupBox groupBox5;
		private System.Windows.Forms.GroupBox groupBox6;
		private System.Windows.Forms.TextBox txtServerPassword;
		private System.Windows.Forms.Button btnClearPassword;
		private System.Windows.Forms.Button btnSetPassword;
		private System.Windows.Forms.ListBox lsbConfig;
		private System.Windows.Forms.Button btnRefreshServer;
		private System.Windows.Forms.GroupBox groupBox7;
		private System.Windows.Forms.TextBox txtRconPassword;
		private System.Windows.Forms.Button btnSetRconPassword;
		private System.Windows.Forms.Button btnClearRconPassword;
		private System.Windows.Forms.Button btnCfgFiles;
		/// <summary>
		/// Holds partial reply text between packets. When CoDDataParser.BufferData returns true,
		/// parsing of the current packet stops there.
		/// </summary>
		private string mCommandBuffer;
		/// <summary>
		/// Stays 0 until a getinfo reply carries "protocol". The value 6 selects .bsp maps and the
		/// rconpassword cvar; any other value, including 0, selects .d3dbsp and rcon_password.
		/// </summary>
		private int mProtocol;

		// maintains server connection
		private RconListner mListner;
		/// <summary>
		/// The listener, its event handler, the queue and the data object are created before
		/// InitializeComponent, so they already exist when the designer-enabled timer starts
		/// ticking.
		/// </summary>
		public NewConnection()
		{
			mListner = new RconListner();
			mListner.OnCODDataRecieved += new RconListner.CODDataRecieved(CODDataRec);
			mServerCommands = new System.Collections.Queue();
	
			mServerData = new CoDServerData();
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Replaces the designer's Ascending setting. Otherwise the list would sort on the
			// empty item text, and the order set by SortList would not hold.
			lsvServerInfo.Sorting = SortOrder.None;
			// A new ListViewItem already owns sub-item 0, its empty text. SubItems.Add therefore
			// puts key and value in columns 1 and 2, and this zero-width column hides the empty
			// one.
			lsvServerInfo.Columns.Add("",0,HorizontalAlignment.Left);
			lsvServerInfo.Columns.Add("Decription",150,HorizontalAlignment.Left);
			lsvServerInfo.Columns.Add("Value",190,HorizontalAlignment.Left);
			

			// Hidden for the same reason as the server info list. Slot, name, score and ping added
			// in RefreshPlayerList land in columns 1 to 4.
			listView1.Columns.Add("items",0,System.Windows.Forms.HorizontalAlignment.Center);
			listView1.Columns.Add("#",30,System.Windows.Forms.HorizontalAlignment.Center);
			listView1.Columns.Add("Name",300,HorizontalAlignment.Left);
			listView1.Columns.Add("Score",70,HorizontalAlignment.Right);
			listView1.Columns.Add("Ping",70,HorizontalAlignment.Right);
			// buttons


			btnRefreshServer.Enabled = false;
			mPBEnabled = false;
			mShowPBAdminData = false;
			mCommandBuffer = "";
			mProtocol = 0;
			// The icon file is loaded by a relative path, so it is looked up in the process's
			// current directory.
			Icon objICO = new Icon("codHQ.ico");
			if (objICO != null) 
				Icon = objICO;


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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(NewConnection));
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.tabPage1 = new System.Windows.Forms.TabPage();
			this.groupBox4 = new System.Windows.Forms.GroupBox();
			this.lsvServerInfo = new System.Windows.Forms.ListView();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.btnRefreshServer = new System.Windows.Forms.Button();
			this.txtPassword = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.txtPort = new System.Windows.Forms.TextBox();
			this.txtIP = new System.Windows.Forms.TextBox();
			this.btnConnect = new System.Windows.Forms.Button();
			this.tabPage3 = new System.Windows.Forms.TabPage();
			this.btnGetSS = new System.Windows.Forms.Button();
			this.btnPlayerBan = new System.Windows.Forms.Button();
			this.btnPlayerTempBan = new System.Windows.Forms.Button();
			this.btnPlayerKick = new System.Windows.Forms.Button();
			this.btnPlayerInfo = new System.Windows.Forms.Button();
			this.btnPopulatePlayers = new System.Windows.Forms.Button();
			this.listView1 = new System.Windows.Forms.ListView();
			this.tabPage2 = new System.Windows.Forms.TabPage();
			this.groupBox7 = new System.Windows.Forms.GroupBox();
			this.btnClearRconPassword = new System.Windows.Forms.Button();
			this.btnSetRconPassword = new System.Windows.Forms.Button();
			this.txtRconPassword = new System.Windows.Forms.TextBox();
			this.groupBox6 = new System.Windows.Forms.GroupBox();
			this.btnSetPassword = new System.Windows.Forms.Button();
			this.btnClearPassword = new System.Windows.Forms.Button();
			this.txtServerPassword = new System.Windows.Forms.TextBox();
			this.groupBox5 = new System.Windows.Forms.GroupBox();
			this.btnGetPlayers = new System.Windows.Forms.Button();
			this.btnGetBanList = new System.Windows.Forms.Button();
			this.btnGetCVARList = new System.Windows.Forms.Button();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.btnCfgFiles = new System.Windows.Forms.Button();
			this.lsbConfig = new System.Windows.Forms.ListBox();
			this.btnExecute = new System.Windows.Forms.Button();
			this.tabPage5 = new System.Windows.Forms.TabPage();
			this.label10 = new System.Windows.Forms.Label();
			this.txtCurrentMap = new System.Windows.Forms.TextBox();
			this.btnMapRestart = new System.Windows.Forms.Button();
			this.txtDefaultMap = new System.Windows.Forms.TextBox();
			this.label11 = new System.Windows.Forms.Label();
			this.btnMapRotate = new System.Windows.Forms.Button();
			this.btnRunDefaultMap = new System.Windows.Forms.Button();
			this.btnRunSelectedMap = new System.Windows.Forms.Button();
			this.btnPopulateMaps = new System.Windows.Forms.Button();
			this.label12 = new System.Windows.Forms.Label();
			this.lsbMaps = new System.Windows.Forms.ListBox();
			this.tabPage6 = new System.Windows.Forms.TabPage();
			this.btnClear = new System.Windows.Forms.Button();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.rbHQ = new System.Windows.Forms.RadioButton();
			this.rbDM = new System.Windows.Forms.RadioButton();
			this.rbSD = new System.Windows.Forms.RadioButton();
			this.rbRET = new System.Windows.Forms.RadioButton();
			this.rbBEL = new System.Windows.Forms.RadioButton();
			this.rbTDM = new System.Windows.Forms.RadioButton();
			this.btnCopyCurrent = new System.Windows.Forms.Button();
			this.btnSendNewRotation = new System.Windows.Forms.Button();
			this.txtNewMapRotation = new System.Windows.Forms.TextBox();
			this.btnPopulateMapRotation = new System.Windows.Forms.Button();
			this.txtCurrentMapRotation = new System.Windows.Forms.TextBox();
			this.label8 = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.tabPage4 = new System.Windows.Forms.TabPage();
			this.label9 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.rtbConsole = new System.Windows.Forms.RichTextBox();
			this.txtConsole = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.tmSend = new System.Windows.Forms.Timer(this.components);
			this.tabControl1.SuspendLayout();
			this.tabPage1.SuspendLayout();
			this.groupBox4.SuspendLayout();
			this.groupBox3.SuspendLayout();
			this.tabPage3.SuspendLayout();
			this.tabPage2.SuspendLayout();
			this.groupBox7.SuspendLayout();
			this.groupBox6.SuspendLayout();
			this.groupBox5.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.tabPage5.SuspendLayout();
			this.tabPage6.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabControl1
			// 
			this.tabControl1.Controls.Add(this.tabPage1);
			this.tabControl1.Controls.Add(this.tabPage3);
			this.tabControl1.Controls.Add(this.tabPage2);
			this.tabControl1.Controls.Add(this.tabPage5);
			this.tabControl1.Controls.Add(this.tabPage6);
			this.tabControl1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(238)));
			this.tabControl1.Location = new System.Drawing.Point(0, 0);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(664, 368);
			this.tabControl1.TabIndex = 0;
			// 
			// tabPage1
			// 
			this.tabPage1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("tabPage1.BackgroundImage")));
			this.tabPage1.Controls.Add(this.groupBox4);
			this.tabPage1.Controls.Add(this.groupBox3);
			this.tabPage1.Location = new System.Drawing.Point(4, 25);
			this.tabPage1.Name = "tabPage1";
			this.tabPage1.Size = new System.Drawing.Size(656, 339);
			this.tabPage1.TabIndex = 0;
			this.tabPage1.Text = "New Connection";
			this.tabPage1.Click += new System.EventHandler(this.tabPage1_Click);
			// 
			// groupBox4
			// 
			this.groupBox4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox4.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("groupBox4.BackgroundImage")));
			this.groupBox4.Controls.Add(this.lsvServerInfo);
			this.groupBox4.Location = new System.Drawing.Point(280, 8);
			this.groupBox4.Name = "groupBox4";
			this.groupBox4.Size = new System.Drawing.Size(368, 320);
			this.groupBox4.TabIndex = 9;
			this.groupBox4.TabStop = false;
			this.groupBox4.Text = "Server info";
			// 
			// lsvServerInfo
			// 
			this.lsvServerInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.lsvServerInfo.FullRowSelect = true;
			this.lsvServerInfo.GridLines = true;
			this.lsvServerInfo.Location = new System.Drawing.Point(8, 36);
			this.lsvServerInfo.Name = "lsvServerInfo";
			this.lsvServerInfo.Size = new System.Drawing.Size(352, 288);
			this.lsvServerInfo.Sorting = System.Windows.Forms.SortOrder.Ascending;
			this.lsvServerInfo.TabIndex = 7;
			this.lsvServerInfo.View = System.Windows.Forms.View.Details;
			this.lsvServerInfo.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.lsvServerInfo_ColumnClick);
			this.lsvServerInfo.SelectedIndexChanged += new System.EventHandler(this.lsvServerInfo_SelectedIndexChanged);
			// 
			// groupBox3
			// 
			this.groupBox3.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("groupBox3.BackgroundImage")));
			this.groupBox3.Controls.Add(this.btnRefreshServer);
			this.groupBox3.Controls.Add(this.txtPassword);
			this.groupBox3.Controls.Add(this.label3);
			this.groupBox3.Controls.Add(this.label2);
			this.groupBox3.Controls.Add(this.label1);
			this.groupBox3.Controls.Add(this.txtPort);
			this.groupBox3.Controls.Add(this.txtIP);
			this.groupBox3.Controls.Add(this.btnConnect);
			this.groupBox3.Location = new System.Drawing.Point(8, 8);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(264, 200);
			this.groupBox3.TabIndex = 8;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = "Connection  parameters";
			// 
			// btnRefreshServer
			// 
			this.btnRefreshServer.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnRefreshServer.BackgroundImage")));
			this.btnRefreshServer.Location = new System.Drawing.Point(80, 152);
			this.btnRefreshServer.Name = "btnRefreshServer";
			this.btnRefreshServer.Size = new System.Drawing.Size(80, 24);
			this.btnRefreshServer.TabIndex = 7;
			this.btnRefreshServer.Text = "Refresh";
			this.btnRefreshServer.Click += new System.EventHandler(this.btnRefreshServer_Click);
			// 
			// txtPassword
			// 
			this.txtPassword.Location = new System.Drawing.Point(128, 112);
			this.txtPassword.Name = "txtPassword";
			this.txtPassword.PasswordChar = '*';
			this.txtPassword.Size = new System.Drawing.Size(128, 22);
			this.txtPassword.TabIndex = 5;
			this.txtPassword.Text = "passwd";
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(16, 112);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(104, 22);
			this.label3.TabIndex = 4;
			this.label3.Text = "Rcon password";
			this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(16, 72);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(100, 22);
			this.label2.TabIndex = 3;
			this.label2.Text = "Port";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(16, 32);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(100, 22);
			this.label1.TabIndex = 2;
			this.label1.Text = "IP";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// txtPort
			// 
			this.txtPort.Location = new System.Drawing.Point(128, 72);
			this.txtPort.Name = "txtPort";
			this.txtPort.Size = new System.Drawing.Size(128, 22);
			this.txtPort.TabIndex = 1;
			this.txtPort.Text = "28960";
			this.txtPort.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtPort_KeyPress);
			// 
			// txtIP
			// 
			this.txtIP.Location = new System.Drawing.Point(128, 32);
			this.txtIP.Name = "txtIP";
			this.txtIP.Size = new System.Drawing.Size(128, 22);
			this.txtIP.TabIndex = 0;
			this.txtIP.Text = "192.168.1.103";
			// 
			// btnConnect
			// 
			this.btnConnect.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnConnect.BackgroundImage")));
			this.btnConnect.Location = new System.Drawing.Point(176, 152);
			this.btnConnect.Name = "btnConnect";
			this.btnConnect.TabIndex = 6;
			this.btnConnect.Text = "Connect";
			this.btnConnect.Click += new System.EventHandler(this.btnConnect_Click);
			// 
			// tabPage3
			// 
			this.tabPage3.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("tabPage3.BackgroundImage")));
			this.tabPage3.Controls.Add(this.btnGetSS);
			this.tabPage3.Controls.Add(this.btnPlayerBan);
			this.tabPage3.Controls.Add(this.btnPlayerTempBan);
			this.tabPage3.Controls.Add(this.btnPlayerKick);
			this.tabPage3.Controls.Add(this.btnPlayerInfo);
			this.tabPage3.Controls.Add(this.btnPopulatePlayers);
			this.tabPage3.Controls.Add(this.listView1);
			this.tabPage3.Location = new System.Drawing.Point(4, 25);
			this.tabPage3.Name = "tabPage3";
			this.tabPage3.Size = new System.Drawing.Size(656, 339);
			this.tabPage3.TabIndex = 2;
			this.tabPage3.Text = "Players";
			// 
			// btnGetSS
			// 
			this.btnGetSS.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnGetSS.BackgroundImage")));
			this.btnGetSS.Enabled = false;
			this.btnGetSS.Location = new System.Drawing.Point(552, 152);
			this.btnGetSS.Name = "btnGetSS";
			this.btnGetSS.TabIndex = 7;
			this.btnGetSS.Text = "GetSS";
			this.btnGetSS.Visible = false;
			this.btnGetSS.Click += new System.EventHandler(this.btnGetSS_Click);
			// 
			// btnPlayerBan
			// 
			this.btnPlayerBan.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnPlayerBan.BackgroundImage")));
			this.btnPlayerBan.Enabled = false;
			this.btnPlayerBan.Location = new System.Drawing.Point(552, 104);
			this.btnPlayerBan.Name = "btnPlayerBan";
			this.btnPlayerBan.TabIndex = 6;
			this.btnPlayerBan.Text = "Ban";
			this.btnPlayerBan.Click += new System.EventHandler(this.btnPlayerBan_Click);
			// 
			// btnPlayerTempBan
			// 
			this.btnPlayerTempBan.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnPlayerTempBan.BackgroundImage")));
			this.btnPlayerTempBan.Enabled = false;
			this.btnPlayerTempBan.Location = new System.Drawing.Point(552, 72);
			this.btnPlayerTempBan.Name = "btnPlayerTempBan";
			this.btnPlayerTempBan.TabIndex = 5;
			this.btnPlayerTempBan.Text = "TempBan";
			this.btnPlayerTempBan.Click += new System.EventHandler(this.btnPlayerTempBan_Click);
			// 
			// btnPlayerKick
			// 
			this.btnPlayerKick.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnPlayerKick.BackgroundImage")));
			this.btnPlayerKick.Enabled = false;
			this.btnPlayerKick.Location = new System.Drawing.Point(552, 40);
			this.btnPlayerKick.Name = "btnPlayerKick";
			this.btnPlayerKick.TabIndex = 4;
			this.btnPlayerKick.Text = "Kick";
			this.btnPlayerKick.Click += new System.EventHandler(this.btnPlayerKick_Click);
			// 
			// btnPlayerInfo
			// 
			this.btnPlayerInfo.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnPlayerInfo.BackgroundImage")));
			this.btnPlayerInfo.Enabled = false;
			this.btnPlayerInfo.Location = new System.Drawing.Point(552, 8);
			this.btnPlayerInfo.Name = "btnPlayerInfo";
			this.btnPlayerInfo.TabIndex = 3;
			this.btnPlayerInfo.Text = "Info";
			this.btnPlayerInfo.Click += new System.EventHandler(this.btnPlayerInfo_Click);
			// 
			// btnPopulatePlayers
			// 
			this.btnPopulatePlayers.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnPopulatePlayers.BackgroundImage")));
			this.btnPopulatePlayers.Location = new System.Drawing.Point(24, 312);
			this.btnPopulatePlayers.Name = "btnPopulatePlayers";
			this.btnPopulatePlayers.Size = new System.Drawing.Size(224, 23);
			this.btnPopulatePlayers.TabIndex = 2;
			this.btnPopulatePlayers.Text = "Refresh";
			this.btnPopulatePlayers.Click += new System.EventHandler(this.btnPopulatePlayers_Click);
			// 
			// listView1
			// 
			this.listView1.FullRowSelect = true;
			this.listView1.GridLines = true;
			this.listView1.Location = new System.Drawing.Point(0, 0);
			this.listView1.Name = "listView1";
			this.listView1.Size = new System.Drawing.Size(544, 304);
			this.listView1.TabIndex = 0;
			this.listView1.View = System.Windows.Forms.View.Details;
			this.listView1.SelectedIndexChanged += new System.EventHandler(this.listView1_SelectedIndexChanged);
			// 
			// tabPage2
			// 
			this.tabPage2.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("tabPage2.BackgroundImage")));
			this.tabPage2.Controls.Add(this.groupBox7);
			this.tabPage2.Controls.Add(this.groupBox6);
			this.tabPage2.Controls.Add(this.groupBox5);
			this.tabPage2.Controls.Add(this.groupBox2);
			this.tabPage2.Location = new System.Drawing.Point(4, 25);
			this.tabPage2.Name = "tabPage2";
			this.tabPage2.Size = new System.Drawing.Size(656, 339);
			this.tabPage2.TabIndex = 1;
			this.tabPage2.Text = "Server";
			// 
			// groupBox7
			// 
			this.groupBox7.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("groupBox7.BackgroundImage")));
			this.groupBox7.Controls.Add(this.btnClearRconPassword);
			this.groupBox7.Controls.Add(this.btnSetRconPassword);
			this.groupBox7.Controls.Add(this.txtRconPassword);
			this.groupBox7.Location = new System.Drawing.Point(232, 136);
			this.groupBox7.Name = "groupBox7";
			this.groupBox7.Size = new System.Drawing.Size(192, 104);
			this.groupBox7.TabIndex = 22;
			this.groupBox7.TabStop = false;
			this.groupBox7.Text = "Rcon password";
			// 
			// btnClearRconPassword
			// 
			this.btnClearRconPassword.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnClearRconPassword.BackgroundImage")));
			this.btnClearRconPassword.Location = new System.Drawing.Point(120, 64);
			this.btnClearRconPassword.Name = "btnClearRconPassword";
			this.btnClearRconPassword.Size = new System.Drawing.Size(64, 24);
			this.btnClearRconPassword.TabIndex = 2;
			this.btnClearRconPassword.Text = "Clear";
			this.btnClearRconPassword.Click += new System.EventHandler(this.btnClearRconPassword_Click);
			// 
			// btnSetRconPassword
			// 
			this.btnSetRconPassword.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnSetRconPassword.BackgroundImage")));
			this.btnSetRconPassword.Location = new System.Drawing.Point(8, 64);
			this.btnSetRconPassword.Name = "btnSetRconPassword";
			this.btnSetRconPassword.Size = new System.Drawing.Size(64, 24);
			this.btnSetRconPassword.TabIndex = 1;
			this.btnSetRconPassword.Text = "Set";
			this.btnSetRconPassword.Click += new System.EventHandler(this.btnSetRconPassword_Click);
			// 
			// txtRconPassword
			// 
			this.txtRconPassword.Location = new System.Drawing.Point(8, 32);
			this.txtRconPassword.Name = "txtRconPassword";
			this.txtRconPassword.PasswordChar = '*';
			this.txtRconPassword.Size = new System.Drawing.Size(176, 22);
			this.txtRconPassword.TabIndex = 0;
			this.txtRconPassword.Text = "";
			// 
			// groupBox6
			// 
			this.groupBox6.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("groupBox6.BackgroundImage")));
			this.groupBox6.Controls.Add(this.btnSetPassword);
			this.groupBox6.Controls.Add(this.btnClearPassword);
			this.groupBox6.Controls.Add(this.txtServerPassword);
			this.groupBox6.Location = new System.Drawing.Point(232, 16);
			this.groupBox6.Name = "groupBox6";
			this.groupBox6.Size = new System.Drawing.Size(192, 104);
			this.groupBox6.TabIndex = 21;
			this.groupBox6.TabStop = false;
			this.groupBox6.Text = "Server password";
			// 
			// btnSetPassword
			// 
			this.btnSetPassword.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnSetPassword.BackgroundImage")));
			this.btnSetPassword.Location = new System.Drawing.Point(8, 64);
			this.btnSetPassword.Name = "btnSetPassword";
			this.btnSetPassword.Size = new System.Drawing.Size(64, 24);
			this.btnSetPassword.TabIndex = 2;
			this.btnSetPassword.Text = "Set";
			this.btnSetPassword.Click += new System.EventHandler(this.btnSetPassword_Click);
			// 
			// btnClearPassword
			// 
			this.btnClearPassword.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnClearPassword.BackgroundImage")));
			this.btnClearPassword.Location = new System.Drawing.Point(120, 64);
			this.btnClearPassword.Name = "btnClearPassword";
			this.btnClearPassword.Size = new System.Drawing.Size(64, 24);
			this.btnClearPassword.TabIndex = 1;
			this.btnClearPassword.Text = "Clear";
			this.btnClearPassword.Click += new System.EventHandler(this.btnClearPassword_Click);
			// 
			// txtServerPassword
			// 
			this.txtServerPassword.Location = new System.Drawing.Point(8, 32);
			this.txtServerPassword.Name = "txtServerPassword";
			this.txtServerPassword.PasswordChar = '*';
			this.txtServerPassword.Size = new System.Drawing.Size(176, 22);
			this.txtServerPassword.TabIndex = 0;
			this.txtServerPassword.Text = "";
			// 
			// groupBox5
			// 
			this.groupBox5.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("groupBox5.BackgroundImage")));
			this.groupBox5.Controls.Add(this.btnGetPlayers);
			this.groupBox5.Controls.Add(this.btnGetBanList);
			this.groupBox5.Controls.Add(this.btnGetCVARList);
			this.groupBox5.Location = new System.Drawing.Point(480, 16);
			this.groupBox5.Name = "groupBox5";
			this.groupBox5.Size = new System.Drawing.Size(160, 176);
			this.groupBox5.TabIndex = 20;
			this.groupBox5.TabStop = false;
			this.groupBox5.Text = "Lists";
			// 
			// btnGetPlayers
			// 
			this.btnGetPlayers.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnGetPlayers.BackgroundImage")));
			this.btnGetPlayers.Location = new System.Drawing.Point(16, 128);
			this.btnGetPlayers.Name = "btnGetPlayers";
			this.btnGetPlayers.Size = new System.Drawing.Size(128, 32);
			this.btnGetPlayers.TabIndex = 3;
			this.btnGetPlayers.Text = "Get PB Plist";
			this.btnGetPlayers.Visible = false;
			this.btnGetPlayers.Click += new System.EventHandler(this.btnGetPlayers_Click);
			// 
			// btnGetBanList
			// 
			this.btnGetBanList.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnGetBanList.BackgroundImage")));
			this.btnGetBanList.Location = new System.Drawing.Point(16, 32);
			this.btnGetBanList.Name = "btnGetBanList";
			this.btnGetBanList.Size = new System.Drawing.Size(128, 32);
			this.btnGetBanList.TabIndex = 0;
			this.btnGetBanList.Text = "Get Ban List";
			this.btnGetBanList.Visible = false;
			this.btnGetBanList.Click += new System.EventHandler(this.btnGetBanList_Click);
			// 
			// btnGetCVARList
			// 
			this.btnGetCVARList.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnGetCVARList.BackgroundImage")));
			this.btnGetCVARList.Location = new System.Drawing.Point(16, 80);
			this.btnGetCVARList.Name = "btnGetCVARList";
			this.btnGetCVARList.Size = new System.Drawing.Size(128, 32);
			this.btnGetCVARList.TabIndex = 2;
			this.btnGetCVARList.Text = "Get Pb Cvar List";
			this.btnGetCVARList.Visible = false;
			this.btnGetCVARList.Click += new System.EventHandler(this.btnGetCVARList_Click);
			// 
			// groupBox2
			// 
			this.groupBox2.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("groupBox2.BackgroundImage")));
			this.groupBox2.Controls.Add(this.btnCfgFiles);
			this.groupBox2.Controls.Add(this.lsbConfig);
			this.groupBox2.Controls.Add(this.btnExecute);
			this.groupBox2.Location = new System.Drawing.Point(16, 16);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(184, 288);
			this.groupBox2.TabIndex = 19;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "CFG files";
			// 
			// btnCfgFiles
			// 
			this.btnCfgFiles.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnCfgFiles.BackgroundImage")));
			this.btnCfgFiles.Location = new System.Drawing.Point(8, 256);
			this.btnCfgFiles.Name = "btnCfgFiles";
			this.btnCfgFiles.Size = new System.Drawing.Size(64, 24);
			this.btnCfgFiles.TabIndex = 18;
			this.btnCfgFiles.Text = "Refresh";
			this.btnCfgFiles.Click += new System.EventHandler(this.btnCfgFiles_Click);
			// 
			// lsbConfig
			// 
			this.lsbConfig.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(192)));
			this.lsbConfig.ItemHeight = 16;
			this.lsbConfig.Location = new System.Drawing.Point(8, 32);
			this.lsbConfig.Name = "lsbConfig";
			this.lsbConfig.Size = new System.Drawing.Size(168, 212);
			this.lsbConfig.TabIndex = 17;
			// 
			// btnExecute
			// 
			this.btnExecute.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnExecute.BackgroundImage")));
			this.btnExecute.Location = new System.Drawing.Point(112, 256);
			this.btnExecute.Name = "btnExecute";
			this.btnExecute.Size = new System.Drawing.Size(64, 24);
			this.btnExecute.TabIndex = 16;
			this.btnExecute.Text = "Execute";
			this.btnExecute.Click += new System.EventHandler(this.btnExecute_Click);
			// 
			// tabPage5
			// 
			this.tabPage5.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("tabPage5.BackgroundImage")));
			this.tabPage5.Controls.Add(this.label10);
			this.tabPage5.Controls.Add(this.txtCurrentMap);
			this.tabPage5.Controls.Add(this.btnMapRestart);
			this.tabPage5.Controls.Add(this.txtDefaultMap);
			this.tabPage5.Controls.Add(this.label11);
			this.tabPage5.Controls.Add(this.btnMapRotate);
			this.tabPage5.Controls.Add(this.btnRunDefaultMap);
			this.tabPage5.Controls.Add(this.btnRunSelectedMap);
			this.tabPage5.Controls.Add(this.btnPopulateMaps);
			this.tabPage5.Controls.Add(this.label12);
			this.tabPage5.Controls.Add(this.lsbMaps);
			this.tabPage5.Location = new System.Drawing.Point(4, 25);
			this.tabPage5.Name = "tabPage5";
			this.tabPage5.Size = new System.Drawing.Size(656, 339);
			this.tabPage5.TabIndex = 6;
			this.tabPage5.Text = "Maps";
			// 
			// label10
			// 
			this.label10.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(192)), ((System.Byte)(0)), ((System.Byte)(0)));
			this.label10.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(128)));
			this.label10.Location = new System.Drawing.Point(8, 56);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(83, 16);
			this.label10.TabIndex = 45;
			this.label10.Text = "Current map:";
			// 
			// txtCurrentMap
			// 
			this.txtCurrentMap.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(192)));
			this.txtCurrentMap.Location = new System.Drawing.Point(8, 72);
			this.txtCurrentMap.Name = "txtCurrentMap";
			this.txtCurrentMap.ReadOnly = true;
			this.txtCurrentMap.Size = new System.Drawing.Size(256, 22);
			this.txtCurrentMap.TabIndex = 44;
			this.txtCurrentMap.Text = "";
			// 
			// btnMapRestart
			// 
			this.btnMapRestart.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnMapRestart.BackgroundImage")));
			this.btnMapRestart.Location = new System.Drawing.Point(280, 184);
			this.btnMapRestart.Name = "btnMapRestart";
			this.btnMapRestart.Size = new System.Drawing.Size(136, 20);
			this.btnMapRestart.TabIndex = 43;
			this.btnMapRestart.Text = "Restart current map";
			this.btnMapRestart.Click += new System.EventHandler(this.btnMapRestart_Click);
			// 
			// txtDefaultMap
			// 
			this.txtDefaultMap.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(192)));
			this.txtDefaultMap.Location = new System.Drawing.Point(8, 24);
			this.txtDefaultMap.Name = "txtDefaultMap";
			this.txtDefaultMap.ReadOnly = true;
			this.txtDefaultMap.Size = new System.Drawing.Size(256, 22);
			this.txtDefaultMap.TabIndex = 42;
			this.txtDefaultMap.Text = "";
			// 
			// label11
			// 
			this.label11.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(192)), ((System.Byte)(0)), ((System.Byte)(0)));
			this.label11.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(128)));
			this.label11.Location = new System.Drawing.Point(8, 8);
			this.label11.Name = "label11";
			this.label11.Size = new System.Drawing.Size(83, 16);
			this.label11.TabIndex = 41;
			this.label11.Text = "Default map:";
			// 
			// btnMapRotate
			// 
			this.btnMapRotate.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnMapRotate.BackgroundImage")));
			this.btnMapRotate.Location = new System.Drawing.Point(280, 256);
			this.btnMapRotate.Name = "btnMapRotate";
			this.btnMapRotate.Size = new System.Drawing.Size(136, 20);
			this.btnMapRotate.TabIndex = 40;
			this.btnMapRotate.Text = "Next map in rotation";
			this.btnMapRotate.Click += new System.EventHandler(this.btnMapRotate_Click);
			// 
			// btnRunDefaultMap
			// 
			this.btnRunDefaultMap.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnRunDefaultMap.BackgroundImage")));
			this.btnRunDefaultMap.Location = new System.Drawing.Point(280, 144);
			this.btnRunDefaultMap.Name = "btnRunDefaultMap";
			this.btnRunDefaultMap.Size = new System.Drawing.Size(136, 20);
			this.btnRunDefaultMap.TabIndex = 39;
			this.btnRunDefaultMap.Text = "Run default map";
			this.btnRunDefaultMap.Click += new System.EventHandler(this.btnRunDefaultMap_Click);
			// 
			// btnRunSelectedMap
			// 
			this.btnRunSelectedMap.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnRunSelectedMap.BackgroundImage")));
			this.btnRunSelectedMap.Location = new System.Drawing.Point(280, 216);
			this.btnRunSelectedMap.Name = "btnRunSelectedMap";
			this.btnRunSelectedMap.Size = new System.Drawing.Size(136, 20);
			this.btnRunSelectedMap.TabIndex = 38;
			this.btnRunSelectedMap.Text = "Run selected map";
			this.btnRunSelectedMap.Click += new System.EventHandler(this.btnRunSelectedMap_Click);
			// 
			// btnPopulateMaps
			// 
			this.btnPopulateMaps.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnPopulateMaps.BackgroundImage")));
			this.btnPopulateMaps.Location = new System.Drawing.Point(40, 308);
			this.btnPopulateMaps.Name = "btnPopulateMaps";
			this.btnPopulateMaps.Size = new System.Drawing.Size(192, 24);
			this.btnPopulateMaps.TabIndex = 37;
			this.btnPopulateMaps.Text = "Refresh";
			this.btnPopulateMaps.Click += new System.EventHandler(this.btnPopulateMaps_Click);
			// 
			// label12
			// 
			this.label12.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(192)), ((System.Byte)(0)), ((System.Byte)(0)));
			this.label12.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(128)));
			this.label12.Location = new System.Drawing.Point(8, 104);
			this.label12.Name = "label12";
			this.label12.Size = new System.Drawing.Size(41, 16);
			this.label12.TabIndex = 36;
			this.label12.Text = "Maps:";
			// 
			// lsbMaps
			// 
			this.lsbMaps.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(192)));
			this.lsbMaps.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(238)));
			this.lsbMaps.ItemHeight = 16;
			this.lsbMaps.Location = new System.Drawing.Point(8, 120);
			this.lsbMaps.Name = "lsbMaps";
			this.lsbMaps.Size = new System.Drawing.Size(256, 180);
			this.lsbMaps.TabIndex = 35;
			// 
			// tabPage6
			// 
			this.tabPage6.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("tabPage6.BackgroundImage")));
			this.tabPage6.Controls.Add(this.btnClear);
			this.tabPage6.Controls.Add(this.groupBox1);
			this.tabPage6.Controls.Add(this.btnCopyCurrent);
			this.tabPage6.Controls.Add(this.btnSendNewRotation);
			this.tabPage6.Controls.Add(this.txtNewMapRotation);
			this.tabPage6.Controls.Add(this.btnPopulateMapRotation);
			this.tabPage6.Controls.Add(this.txtCurrentMapRotation);
			this.tabPage6.Controls.Add(this.label8);
			this.tabPage6.Controls.Add(this.label7);
			this.tabPage6.Location = new System.Drawing.Point(4, 25);
			this.tabPage6.Name = "tabPage6";
			this.tabPage6.Size = new System.Drawing.Size(656, 339);
			this.tabPage6.TabIndex = 5;
			this.tabPage6.Text = "Map rotatoin";
			// 
			// btnClear
			// 
			this.btnClear.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnClear.BackgroundImage")));
			this.btnClear.Location = new System.Drawing.Point(440, 288);
			this.btnClear.Name = "btnClear";
			this.btnClear.Size = new System.Drawing.Size(88, 24);
			this.btnClear.TabIndex = 19;
			this.btnClear.Text = "Clear edit";
			this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
			// 
			// groupBox1
			// 
			this.groupBox1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("groupBox1.BackgroundImage")));
			this.groupBox1.Controls.Add(this.rbHQ);
			this.groupBox1.Controls.Add(this.rbDM);
			this.groupBox1.Controls.Add(this.rbSD);
			this.groupBox1.Controls.Add(this.rbRET);
			this.groupBox1.Controls.Add(this.rbBEL);
			this.groupBox1.Controls.Add(this.rbTDM);
			this.groupBox1.ForeColor = System.Drawing.Color.Black;
			this.groupBox1.Location = new System.Drawing.Point(8, 144);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(424, 48);
			this.groupBox1.TabIndex = 17;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Change game type";
			// 
			// rbHQ
			// 
			this.rbHQ.Location = new System.Drawing.Point(304, 24);
			this.rbHQ.Name = "rbHQ";
			this.rbHQ.Size = new System.Drawing.Size(48, 16);
			this.rbHQ.TabIndex = 20;
			this.rbHQ.Text = "HQ";
			this.rbHQ.Click += new System.EventHandler(this.rbHQ_Click);
			// 
			// rbDM
			// 
			this.rbDM.Location = new System.Drawing.Point(368, 24);
			this.rbDM.Name = "rbDM";
			this.rbDM.Size = new System.Drawing.Size(48, 16);
			this.rbDM.TabIndex = 19;
			this.rbDM.Text = "DM";
			this.rbDM.Click += new System.EventHandler(this.rbDM_Click);
			// 
			// rbSD
			// 
			this.rbSD.Location = new System.Drawing.Point(16, 24);
			this.rbSD.Name = "rbSD";
			this.rbSD.Size = new System.Drawing.Size(56, 16);
			this.rbSD.TabIndex = 18;
			this.rbSD.Text = "S&&D";
			this.rbSD.Click += new System.EventHandler(this.rbSD_Click);
			// 
			// rbRET
			// 
			this.rbRET.Location = new System.Drawing.Point(160, 24);
			this.rbRET.Name = "rbRET";
			this.rbRET.Size = new System.Drawing.Size(56, 16);
			this.rbRET.TabIndex = 17;
			this.rbRET.Text = "RET";
			this.rbRET.Click += new System.EventHandler(this.rbRET_Click);
			// 
			// rbBEL
			// 
			this.rbBEL.Location = new System.Drawing.Point(232, 24);
			this.rbBEL.Name = "rbBEL";
			this.rbBEL.Size = new System.Drawing.Size(56, 16);
			this.rbBEL.TabIndex = 16;
			this.rbBEL.Text = "BEL";
			this.rbBEL.Click += new System.EventHandler(this.rbBEL_Click);
			// 
			// rbTDM
			// 
			this.rbTDM.Location = new System.Drawing.Point(88, 24);
			this.rbTDM.Name = "rbTDM";
			this.rbTDM.Size = new System.Drawing.Size(56, 16);
			this.rbTDM.TabIndex = 15;
			this.rbTDM.Text = "TDM";
			this.rbTDM.Click += new System.EventHandler(this.rbTDM_Click);
			// 
			// btnCopyCurrent
			// 
			this.btnCopyCurrent.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnCopyCurrent.BackgroundImage")));
			this.btnCopyCurrent.Location = new System.Drawing.Point(440, 248);
			this.btnCopyCurrent.Name = "btnCopyCurrent";
			this.btnCopyCurrent.Size = new System.Drawing.Size(88, 24);
			this.btnCopyCurrent.TabIndex = 6;
			this.btnCopyCurrent.Text = "Edit current";
			this.btnCopyCurrent.Click += new System.EventHandler(this.btnCopyCurrent_Click);
			// 
			// btnSendNewRotation
			// 
			this.btnSendNewRotation.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnSendNewRotation.BackgroundImage")));
			this.btnSendNewRotation.Location = new System.Drawing.Point(456, 176);
			this.btnSendNewRotation.Name = "btnSendNewRotation";
			this.btnSendNewRotation.Size = new System.Drawing.Size(184, 24);
			this.btnSendNewRotation.TabIndex = 5;
			this.btnSendNewRotation.Text = "Send rotation to server";
			this.btnSendNewRotation.Click += new System.EventHandler(this.btnSendNewRotation_Click);
			// 
			// txtNewMapRotation
			// 
			this.txtNewMapRotation.CharacterCasing = System.Windows.Forms.CharacterCasing.Lower;
			this.txtNewMapRotation.Location = new System.Drawing.Point(8, 216);
			this.txtNewMapRotation.Multiline = true;
			this.txtNewMapRotation.Name = "txtNewMapRotation";
			this.txtNewMapRotation.Size = new System.Drawing.Size(424, 120);
			this.txtNewMapRotation.TabIndex = 4;
			this.txtNewMapRotation.Text = "gametype xxx map xxxxxx";
			// 
			// btnPopulateMapRotation
			// 
			this.btnPopulateMapRotation.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnPopulateMapRotation.BackgroundImage")));
			this.btnPopulateMapRotation.Location = new System.Drawing.Point(456, 144);
			this.btnPopulateMapRotation.Name = "btnPopulateMapRotation";
			this.btnPopulateMapRotation.Size = new System.Drawing.Size(184, 24);
			this.btnPopulateMapRotation.TabIndex = 3;
			this.btnPopulateMapRotation.Text = "Refresh";
			this.btnPopulateMapRotation.Click += new System.EventHandler(this.btnPopulateMapRotation_Click);
			// 
			// txtCurrentMapRotation
			// 
			this.txtCurrentMapRotation.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(192)));
			this.txtCurrentMapRotation.CharacterCasing = System.Windows.Forms.CharacterCasing.Lower;
			this.txtCurrentMapRotation.Location = new System.Drawing.Point(8, 16);
			this.txtCurrentMapRotation.Multiline = true;
			this.txtCurrentMapRotation.Name = "txtCurrentMapRotation";
			this.txtCurrentMapRotation.ReadOnly = true;
			this.txtCurrentMapRotation.Size = new System.Drawing.Size(424, 120);
			this.txtCurrentMapRotation.TabIndex = 2;
			this.txtCurrentMapRotation.Text = "";
			// 
			// label8
			// 
			this.label8.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(192)), ((System.Byte)(0)), ((System.Byte)(0)));
			this.label8.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(128)));
			this.label8.Location = new System.Drawing.Point(8, 200);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(84, 16);
			this.label8.TabIndex = 1;
			this.label8.Text = "New rotation:";
			// 
			// label7
			// 
			this.label7.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(192)), ((System.Byte)(0)), ((System.Byte)(0)));
			this.label7.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(128)));
			this.label7.Location = new System.Drawing.Point(8, 0);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(101, 16);
			this.label7.TabIndex = 0;
			this.label7.Text = "Current rotation:";
			// 
			// tabPage4
			// 
			this.tabPage4.Location = new System.Drawing.Point(4, 25);
			this.tabPage4.Name = "tabPage4";
			this.tabPage4.Size = new System.Drawing.Size(656, 339);
			this.tabPage4.TabIndex = 3;
			this.tabPage4.Text = "Cvars";
			// 
			// label9
			// 
			this.label9.Location = new System.Drawing.Point(0, 0);
			this.label9.Name = "label9";
			this.label9.TabIndex = 0;
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(0, 0);
			this.label6.Name = "label6";
			this.label6.TabIndex = 0;
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(0, 0);
			this.label5.Name = "label5";
			this.label5.TabIndex = 0;
			// 
			// rtbConsole
			// 
			this.rtbConsole.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)));
			this.rtbConsole.BackColor = System.Drawing.Color.White;
			this.rtbConsole.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.rtbConsole.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(238)));
			this.rtbConsole.ForeColor = System.Drawing.Color.Black;
			this.rtbConsole.Location = new System.Drawing.Point(8, 408);
			this.rtbConsole.Name = "rtbConsole";
			this.rtbConsole.ReadOnly = true;
			this.rtbConsole.Size = new System.Drawing.Size(672, 152);
			this.rtbConsole.TabIndex = 1;
			this.rtbConsole.Text = "";
			this.rtbConsole.TextChanged += new System.EventHandler(this.rtbConsole_TextChanged);
			// 
			// txtConsole
			// 
			this.txtConsole.Location = new System.Drawing.Point(56, 376);
			this.txtConsole.Name = "txtConsole";
			this.txtConsole.Size = new System.Drawing.Size(504, 20);
			this.txtConsole.TabIndex = 2;
			this.txtConsole.Text = "";
			this.txtConsole.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtConsole_KeyPress);
			this.txtConsole.TextChanged += new System.EventHandler(this.txtConsole_TextChanged);
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(8, 378);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(40, 16);
			this.label4.TabIndex = 7;
			this.label4.Text = "Direct";
			// 
			// tmSend
			// 
			this.tmSend.Enabled = true;
			this.tmSend.Interval = 1000;
			this.tmSend.Tick += new System.EventHandler(this.tmSend_Tick);
			// 
			// NewConnection
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.ClientSize = new System.Drawing.Size(694, 575);
			this.Controls.Add(this.txtConsole);
			this.Controls.Add(this.rtbConsole);
			this.Controls.Add(this.tabControl1);
			this.Controls.Add(this.label4);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Name = "NewConnection";
			this.Text = "NewConnection";
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.Closing += new System.ComponentModel.CancelEventHandler(this.NewConnection_Closing);
			this.tabControl1.ResumeLayout(false);
			this.tabPage1.ResumeLayout(false);
			this.groupBox4.ResumeLayout(false);
			this.groupBox3.ResumeLayout(false);
			this.tabPage3.ResumeLayout(false);
			this.tabPage2.ResumeLayout(false);
			this.groupBox7.ResumeLayout(false);
			this.groupBox6.ResumeLayout(false);
			this.groupBox5.ResumeLayout(false);
			this.groupBox2.ResumeLayout(false);
			this.tabPage5.ResumeLayout(false);
			this.tabPage6.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		/// <summary>
		/// btnConnect.Enabled turns false only when ConnectAndListen connects, so the address, port
		/// and password fields lock only after a successful connection.
		/// </summary>
		private void btnConnect_Click(object sender, System.EventArgs e)
		{
			
			ConnectAndListen();
			// disable textboxes, once connected
			txtIP.Enabled = btnConnect.Enabled;
			txtPort.Enabled = btnConnect.Enabled;
			txtPassword.Enabled = btnConnect.Enabled;
			
		}
		/// <summary>
		/// start connection with server and receive info
		/// </summary>
		private void ConnectAndListen()
		{
			

			string inbound = txtIP.Text.Trim();
			string portstr = txtPort.Text.Trim();

			// Only a positive return from Create counts as a connection. On success, getinfo and
			// getstatus are queued, and their replies arrive later through CODDataRec.
			int res = mListner.Create(ref inbound, ref portstr);
			if (res > 0)
			{
				// connected successfully
				// get server info
				SendToServer("getinfo");
				// get current status
				SendToServer("getstatus");
				btnConnect.Enabled = false;
				btnRefreshServer.Enabled = true;

			}
			
		}

		/// <summary>
		/// Character codes 48 to 57 are the ASCII digits '0' to '9'. Any other key is marked
		/// handled and dropped, except 8 (backspace), which is let through. Example: '5' (53) is
		/// accepted, while '-' (45) and 'a' (97) are rejected.
		/// </summary>
		private void txtPort_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// filter out everything but numbers
			int charval = Convert.ToInt32 (e.KeyChar);
			if (charval < 48)
			{
				e.Handled = true;
			}
			if (charval > 57)
			{
				e.Handled = true;
			}
			// handle backspace
			if (charval == 8)
				e.Handled = false;
		}

		private void tabPage1_Click(object sender, System.EventArgs e)
		{
		
		}



		/// <summary>
		/// Pressing Enter (13) queues the console text. The box is not cleared afterwards, and
		/// empty text is ignored.
		/// </summary>
		private void txtConsole_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// handle the enter key
			if (e.KeyChar == 13)
			{
				if (txtConsole.Text.Length > 0)
				{
					SendToServer(txtConsole.Text);
				}
			}
		}

		/// <summary>
		/// Only the exact strings "getinfo" and "getstatus" go out unwrapped; everything else,
		/// including "status", is wrapped. Example: with password abc, "map_restart" becomes "rcon
		/// abc map_restart". The password is read when the command is queued, so changing it later
		/// does not alter commands already waiting in the queue.
		/// </summary>
		private void SendToServer(string data)
		{
			// the console sends through rcon 
			// however we sometimes need to send a straight getinfo/getstatus command
			// we handle this situation here. 
			// we also need to append rcon $password to the string being sent
			// so the destination can use this pw while communicating with the server
			string strSend;
			if (data == "getinfo") // we do not want "rcon $pw getInfo" straight commands like getinfo
				strSend = data;
			else if(data == "getstatus")
				strSend = data;
			else // we send some other command via rcon
				strSend = "rcon " + txtPassword.Text + " " + data;


			mServerCommands.Enqueue(strSend); // put command in que

		}



		/// <summary>
		/// Stops the listener, then removes whichever tab is currently selected in the MDI parent's
		/// tabControl1. The parent must be a Form1 for the cast to work.
		/// </summary>
		private void NewConnection_Closing(object sender, CancelEventArgs e)
		{
			// stop listning to transmissions
			mListner.Close();
		
			Form1 objForm = (Form1)MdiParent;
			objForm.tabControl1.TabPages.RemoveAt(objForm.tabControl1.SelectedIndex);
			
		}

		/// <summary>
		/// parse incomming data for relevant info
		/// at the moment we work with rcon, getstatus and getinfo
		/// </summary>
		/// <param name="dataReceived"></param>
		private void ParseIncomingData(ref string dataReceived)
		{
			
			// If the packet is held back in mCommandBuffer, nothing else is parsed for it. Later
			// packets complete it.
			CoDDataParser.RemovePrint(ref dataReceived);
			if (CoDDataParser.BufferData(ref dataReceived, ref mCommandBuffer))
				return;
			
			
			
			// command not yet recieved, continue
			CoDDataParser.CodCommands enumCommand = CoDDataParser.GetCommand(ref dataReceived);
		
			// This check runs before any command branch, so a PB reply can be logged even when it
			// also matches one of the branches below.
			if (mShowPBAdminData)
			{
				if (dataReceived.IndexOf("PB-Admin",0,dataReceived.Length-1) >= 0)
					HandlePBAdmin(ref dataReceived);
			}

			if (enumCommand == CoDDataParser.CodCommands.COD_CVAR)
			{
				// vars
				string strCvarValue = "";
				string strCvarName = "";
				string strCvarDefaultValue = "";

				// parse it
				CoDDataParser.ParseCVAR(ref dataReceived, ref strCvarName, ref strCvarValue, ref strCvarDefaultValue);
				HandleCvar(ref strCvarName, ref strCvarValue, ref strCvarDefaultValue);
				

			}
			
			// The file list is filtered by extension, and mProtocol decides which one. A map reply
			// that arrives before any getinfo reply has set the protocol uses .d3dbsp.
			if (enumCommand == CoDDataParser.CodCommands.COD_MAPS)
			{
				ArrayList thelist = new ArrayList();
				if (mProtocol == 6)
				{
					CoDDataParser.ParseString(ref dataReceived, ref thelist, -1, "\n", ".bsp", 0);
				}
				else
				{
					CoDDataParser.ParseString(ref dataReceived, ref thelist, -1, "\n", ".d3dbsp", 0);
				}
				// populate map list
				lsbMaps.Items.Clear();
				for(int i = 0;i < thelist.Count;i++)
				{
					
					lsbMaps.Items.Add(thelist[i]);

				}
			}
			
			// The cfg list is replaced in full with one entry per parsed line.
			if( enumCommand == CoDDataParser.CodCommands.COD_CFG)
			{
				ArrayList thelist = new ArrayList();
				string strCFGFile = "";
				CoDDataParser.ParseString(ref dataReceived,ref thelist, "\n");
				lsbConfig.Items.Clear();
				for(int i = 0;i < thelist.Count;i++)
				{
					strCFGFile = thelist[i].ToString();
					lsbConfig.Items.Add(strCFGFile);

				}

			}
			
			// Takes the text between "map:" and the next newline as the current map. The early
			// return skips the branches below.
			if ( enumCommand == CoDDataParser.CodCommands.COD_STATUS)
			{
					
				ArrayList thelist = new ArrayList();

				CoDDataParser.ParseString(ref dataReceived, ref thelist, 1,"map:","\n",1);
				string strCurrentMap = thelist[0].ToString();
				txtCurrentMap.Text = strCurrentMap.Trim();
				return;
					
			}

			// get info object (player related)
			if (enumCommand == CoDDataParser.CodCommands.COD_INFO)
			{
				
		
				// cut unwanted string
				if (dataReceived.StartsWith("infoResponse"))
					dataReceived = dataReceived.Substring(12,dataReceived.Length-12);
					
				// "infoResponse" is 12 characters long, so Substring(12) strips exactly that
				// prefix. SkipFeeds then moves iStart past the line feeds that follow.
				int iStart = 0;


				CoDDataParser.SkipFeeds(ref dataReceived, ref iStart);
				dataReceived = dataReceived.Substring(iStart, dataReceived.Length - iStart);
				
				// The parsed variables replace or extend mServerData.mVariables. The window title
				// and current map are taken from sv_hostname and mapname.
				CoDDataParser.ParseInfo(ref dataReceived, ref mServerData);
				
				// set server name in title bar
				string strTitle = mServerData.mVariables["sv_hostname"].ToString();
				// if protocol == 6 it is cod1

				if (mServerData.mVariables["protocol"] != null)
				{
					// Stored only when present, so a reply without "protocol" keeps the earlier
					// value.
					mProtocol = Convert.ToInt32(mServerData.mVariables["protocol"].ToString());
				}

				// RemoveColors strips colour codes from the host name before it becomes the window
				// title.
				this.Text = CoDDataParser.RemoveColors(ref strTitle);
				txtCurrentMap.Text = mServerData.mVariables["mapname"].ToString();
				SetTabName(this.Text);
				return;
			}



			// Handles a status reply with player rows. The player list is cleared before parsing,
			// so it reflects only this reply.
			if (enumCommand == CoDDataParser.CodCommands.COD_INFOSTATUS)
			{
				int indexstart = 0;


				CoDDataParser.SkipFeeds(ref dataReceived, ref indexstart);
				dataReceived = dataReceived.Substring(indexstart, dataReceived.Length - indexstart);

				// clear player list here
				mServerData.mPlayers.Clear();

				CoDDataParser.ParseInfoStatus(ref dataReceived, ref mServerData);
		
				// Rebuilds the server info list from every variable collected so far, including
				// those left over from earlier getinfo replies.
				PopulateServerInfo(mServerData.mVariables);

				txtCurrentMap.Text = mServerData.mVariables["mapname"].ToString();

				// populate player info in listbox
				RefreshPlayerList();

				// Runs on the first status reply only. It queues the cfg directory listing, the
				// map listing, the rotation and the current rotation entry, which the timer sends
				// over the next four ticks.
				if (mFirstInit)
				{
					// request additional info here
					mFirstInit = false;
					SendToServer("dir / .cfg"); // get cfg files
					// mProtocol here is whatever the last getinfo reply set, or 0 if none has
					// arrived yet, which selects d3dbsp.
					if (mProtocol == 6)
					{
						SendToServer("dir maps/mp bsp");
					}
					else
					{
						SendToServer("dir maps/mp d3dbsp");
					}
					SendToServer("sv_mapRotation");
					SendToServer("sv_mapRotationCurrentmap");
				}

				// Repeats on every status reply while the server reports pb as "1": each time it
				// queues a PB player list and calls EnablePBControls.
				if ((string)mServerData.mVariables["pb"] == "1")
				{
					// get PB plist
					SendToServer("pb_sv_plist");
					// enable pb buttons
					EnablePBControls();
				}
				return;
	
			}
			// FindFeeds runs twice, cutting the text after each feed it finds. This drops the
			// reply's header lines before the remainder is shown in a log file.
			if (enumCommand == CoDDataParser.CodCommands.COD_USERINFO)
			{
				int indexstart = 0;


				CoDDataParser.FindFeeds(ref dataReceived, ref indexstart);
				dataReceived = dataReceived.Substring(indexstart, dataReceived.Length - indexstart);
				CoDDataParser.FindFeeds(ref dataReceived, ref indexstart);
				dataReceived = dataReceived.Substring(indexstart, dataReceived.Length - indexstart);
		

				ShowPlayerInfo(this.Text, dataReceived);			
				return;
	
			}

			// PB player data is merged into mServerData, then the list view is rebuilt from it.
			if (enumCommand == CoDDataParser.CodCommands.COD_PBPLIST)
			{
				int indexstart = 0;


				CoDDataParser.SkipFeeds(ref dataReceived, ref indexstart);
				dataReceived = dataReceived.Substring(indexstart, dataReceived.Length - indexstart);
				CoDDataParser.ParsePBPlist(ref dataReceived, ref mServerData);
				RefreshPlayerList();

			}


		}
		
		/// <summary>
		/// Handles only the three cvar names below; replies for any other cvar are ignored.
		/// </summary>
		private void HandleCvar(ref string cvarName , ref string cvarValue, ref string cvarDefaultValue)
		{
			if (cvarName == "sv_hostname")
			{
				this.Text = CoDDataParser.RemoveColors(ref cvarValue);
			}

			if (cvarName == "sv_mapRotation")
			{
				txtCurrentMapRotation.Text = CoDDataParser.RemoveColors(ref cvarValue);
			}

			// Matches only against maps already loaded into lsbMaps, so with an empty list
			// txtDefaultMap stays unchanged. The match is a substring test and the first hit in
			// list order wins. Example: if "mp_a" comes before "mp_ab", a value naming mp_ab
			// selects "mp_a".
			if (cvarName == "sv_mapRotationCurrentmap")
			{
				string cleanString = CoDDataParser.RemoveColors(ref cvarValue);

				
				foreach(string strValue in lsbMaps.Items)
				{
					int index = cleanString.IndexOf(strValue);
					if (index >= 0)
					{
						txtDefaultMap.Text = strValue;
						break;
					}
				}
			}


		}
		private void rtbConsole_TextChanged(object sender, System.EventArgs e)
		{
		
		}
	





		// the user is requesting that we reload the maps from that server
		private void btnPopulateMaps_Click(object sender, System.EventArgs e)
		{
			// Re-requests the map listing, the current rotation entry and the status, which also
			// refreshes the current map.
			if (mProtocol == 6)
			{
				SendToServer("dir maps/mp bsp");
			}
			else
			{
				SendToServer("dir maps/mp d3dbsp");
			}

			SendToServer("sv_mapRotationCurrentmap");
			SendToServer("getstatus");
		}

		private void btnRunSelectedMap_Click(object sender, System.EventArgs e)
        {
			// SelectedIndex is -1 when nothing is selected, so nothing is sent.
			if (lsbMaps.SelectedIndex > -1)
			{
				RunMap(lsbMaps.SelectedItem.ToString());
			}
		}
		/// <summary>
		/// Queues the map change followed by a status request. Both go out through rcon, one tick
		/// apart.
		/// </summary>
		private void RunMap(string strMap)
		{
			string strSendThis = "map ";
			strSendThis += strMap;
			SendToServer(strSendThis);
			SendToServer("status");
		}
		private void btnMapRestart_Click(object sender, System.EventArgs e)
		{
			SendToServer("map_restart");
		}

		private void btnMapRotate_Click(object sender, System.EventArgs e)
		{
			// A status request is queued after the rotate so the change is reported back.
			SendToServer("map_rotate");
			SendToServer("status");
		}

		private void btnPopulateMapRotation_Click(object sender, System.EventArgs e)
		{
			// request the current map rotation
			SendToServer("sv_mapRotation");
		}

		private void btnRunDefaultMap_Click(object sender, System.EventArgs e)
		{
			// txtDefaultMap stays empty until HandleCvar finds a match, and this button does
			// nothing until then.
			if (txtDefaultMap.Text != "")
			{
				RunMap(txtDefaultMap.Text);
			}
		}




		// timer to send commands to server
		// occurs on the 1 second interval
		// each second = 1 command
		// we dont want to spam server only refresh the connection properly with the specified commands
		private void txtConsole_TextChanged(object sender, System.EventArgs e)
		{
		
		}

		/// <summary>
		/// Sends at most one command per 1000 ms tick. Example: the first-init batch of four
		/// commands needs about four seconds to drain.
		/// </summary>
		private void tmSend_Tick(object sender, System.EventArgs e)
		{	
			if (mServerCommands.Count > 0)
			{
				
				string strCommand = mServerCommands.Dequeue().ToString();
				mListner.Send(strCommand);
			}

		}

		// edit new rotation
		private void btnClear_Click(object sender, System.EventArgs e)
		{
			// clear out the map rotation and default to a default string
			txtNewMapRotation.Text = "gametype xxx map xxxxxx";
		}

		// copy current rotation
		private void btnCopyCurrent_Click(object sender, System.EventArgs e)
		{
			// copy the current cvar
			txtNewMapRotation.Text = txtCurrentMapRotation.Text;
		}

		private void rbSD_Click(object sender, System.EventArgs e)
		{
			EditNewRotation(" sd ");

		}

		private void rbTDM_Click(object sender, System.EventArgs e)
		{
			EditNewRotation(" tdm ");
		}

		private void rbRET_Click(object sender, System.EventArgs e)
		{
			EditNewRotation(" ret ");	
		}

		private void rbBEL_Click(object sender, System.EventArgs e)
		{
			EditNewRotation(" bel ");		
		}

		private void rbHQ_Click(object sender, System.EventArgs e)
		{
			EditNewRotation(" hq ");
		}

		private void rbDM_Click(object sender, System.EventArgs e)
		{
			EditNewRotation(" dm ");		
		}
		
		// very simplistic way of editng the new rotation
		// the engin accepts all types with " type ", as such we get the text from the box and replace all occurentes with the 
		// new changed type and then write the changes back to the box
		private void EditNewRotation(string strGameType)
		{
			// Every game-type token surrounded by spaces is swapped for the chosen one. Example:
			// "gametype sd map mp_x gametype tdm map mp_y" with " hq " becomes "gametype hq map
			// mp_x gametype hq map mp_y". A token with no space after it, such as one at the very
			// end of the text, is not matched.
			string strNewRotation = txtNewMapRotation.Text;
			strNewRotation = strNewRotation.Replace(" tdm ", strGameType);
			strNewRotation = strNewRotation.Replace(" bel ", strGameType);
			strNewRotation = strNewRotation.Replace(" ret ", strGameType);
			strNewRotation = strNewRotation.Replace(" hq ", strGameType);
			strNewRotation = strNewRotation.Replace(" dm ", strGameType);
			strNewRotation = strNewRotation.Replace(" sd ", strGameType);
			txtNewMapRotation.Text = strNewRotation;
		}

		// send new rotation to server
		private void btnSendNewRotation_Click(object sender, System.EventArgs e)
		{
			// Queues the rotation wrapped in double quotes, then map_restart and map_rotate, so
			// the three go out on consecutive ticks in that order.
			if (txtNewMapRotation.TextLength > 0) 
			{
				string strSendMapRotation = "\"";
				SendToServer("sv_mapRotationcurrent" +  strSendMapRotation + txtNewMapRotation.Text + strSendMapRotation);
				SendToServer("map_restart");
				SendToServer("map_rotate");
			}


		}

		// request server status here
		private void btnPopulatePlayers_Click(object sender, System.EventArgs e)
		{
			// get player list from the server, we do so via the getstatus request
			SendToServer("getstatus");
			// A PB player list is also requested when the last parsed variables report pb as "1".
			if ((string)mServerData.mVariables["pb"] == "1")
			{
				SendToServer("pb_sv_plist");
			}

		}

		// here we list the players from the players object
		private void RefreshPlayerList()
		{
			// loop through the object, add it to the list box control
			listView1.BeginUpdate();
			// The list is rebuilt from mServerData.mPlayers in the same order, so a row index
			// equals a player index, which the player action buttons depend on. Clearing the list
			// drops the selection, which is why the buttons are disabled afterwards.
			listView1.Items.Clear();
			for(int i = 0; i < mServerData.mPlayers.Count;i++)
			{
				ListViewItem item = new ListViewItem();
				CoDServerPlayer player = (CoDServerPlayer)mServerData.mPlayers[i];
				item.SubItems.Add(System.Convert.ToString(player.mSlot));
				item.SubItems.Add(CoDDataParser.RemoveColors(ref player.mName));
				item.SubItems.Add(System.Convert.ToString(player.mScore));
				item.SubItems.Add(System.Convert.ToString(player.mPing));
				listView1.Items.Add(item);
			}
			listView1.EndUpdate();
			btnPlayerInfo.Enabled = false;
			btnPlayerKick.Enabled = false;
			btnPlayerBan.Enabled = false;
			btnPlayerTempBan.Enabled = false;
			btnGetSS.Enabled = false;	
			
		}

		private void btnPlayerInfo_Click(object sender, System.EventArgs e)
		{
			
			
			// Queues one dumpUser per selected row, using the sanitized name in quotes. The first
			// row index past the player count ends the loop, and any remaining rows are skipped.
			for(int i = 0; i < listView1.SelectedItems.Count; i++)
			{
				int iSelectedIndex = listView1.SelectedItems[i].Index;

				if (iSelectedIndex >= mServerData.mPlayers.Count)
				{
					return;
				}
				CoDServerPlayer player = (CoDServerPlayer)mServerData.mPlayers[iSelectedIndex];
				string strCodCommand = " \"" + QuotableName(player.mName) + "\"";
				string strMessage = "dumpUser" + strCodCommand;
				SendToServer(strMessage);
			}
		}

		// show button info
		public void ShowPlayerInfo(string label, string data)
		{
			// user has requested information about a player
			string fulldata = label + "\n" + data;
			SendToWordPad("Player Info", "player", ref fulldata);
		}

		// kick player
		private void btnPlayerKick_Click(object sender, System.EventArgs e)
		{
			for(int i = 0; i < listView1.SelectedItems.Count; i++)
			{
				int iSelectedIndex = listView1.SelectedItems[i].Index;
				if (iSelectedIndex >= mServerData.mPlayers.Count)
				{
					return;
				}
				CoDServerPlayer player = (CoDServerPlayer)mServerData.mPlayers[iSelectedIndex];
				string strSendToServer;
				// With PB active, the slot number is used instead of the name.
				if (mPBEnabled)
				{
					// use pb kick 
					strSendToServer = "pb_sv_kick " + player.mSlot;
				}
				else
				{
					strSendToServer = "kick \"" + QuotableName(player.mName) + "\"";
				}
				SendToServer(strSendToServer);
			}
			// we have kicked a player, refresh playerlist
			if (listView1.SelectedItems.Count > 0)
			{
				SendToServer("getstatus");
			}
		}

		private void btnPlayerTempBan_Click(object sender, System.EventArgs e)
		{
			for(int i = 0; i < listView1.SelectedItems.Count; i++)
			{
				int iSelectedIndex = listView1.SelectedItems[i].Index;
				if (iSelectedIndex >= mServerData.mPlayers.Count)
				{
					return;
				}
				CoDServerPlayer player = (CoDServerPlayer)mServerData.mPlayers[iSelectedIndex];
				string strSendToServer;
				// Temporary bans always use the quoted, sanitized name, whatever the PB state.
				strSendToServer = "tempbanuser \"" + QuotableName(player.mName) + "\"";
				SendToServer(strSendToServer);
			}
			// we have kicked a player, refresh playerlist
			if (listView1.SelectedItems.Count > 0)
			{
				SendToServer("getstatus");
			}
		}

		private void btnPlayerBan_Click(object sender, System.EventArgs e)
		{
			for(int i = 0; i < listView1.SelectedItems.Count; i++)
			{
				int iSelectedIndex = listView1.SelectedItems[i].Index;
				if (iSelectedIndex >= mServerData.mPlayers.Count)
				{
					return;
				}
				CoDServerPlayer player = (CoDServerPlayer)mServerData.mPlayers[iSelectedIndex];
				string strSendToServer;

				if (mPBEnabled)
				{
					// use pb kick 
					strSendToServer = "pb_sv_ban " + player.mSlot;
				}
				else
				{
					strSendToServer = "banuser " + "\"" + QuotableName(player.mName) + "\"";
				}
				SendToServer(strSendToServer);
	
			}
			// we have kicked a player, refresh playerlist
			if (listView1.SelectedItems.Count > 0)
			{
				SendToServer("getstatus");
			}
		}

		// a name is sent as one quoted argument, so it may not end the quote or the command line
		private static string QuotableName(string name)
		{
			// A null name gives an empty string. Example: ab"c followed by a newline becomes abc,
			// so the name can neither close the quotes nor break the command line.
			if (name == null)
				return "";
			return name.Replace("\"", "").Replace("\r", "").Replace("\n", "");
		}

		private void listView1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// The five player buttons track whether any row is selected. btnGetSS is enabled too,
			// even while it is hidden.
			if (listView1.SelectedItems.Count > 0)
			{
				btnPlayerInfo.Enabled = true;
				btnPlayerKick.Enabled = true;
				btnPlayerBan.Enabled = true;
				btnPlayerTempBan.Enabled = true;
				btnGetSS.Enabled = true;
			}
			else
			{
				btnPlayerInfo.Enabled = false;
				btnPlayerKick.Enabled = false;
				btnPlayerBan.Enabled = false;
				btnPlayerTempBan.Enabled = false;
				btnGetSS.Enabled = false;
			}

		}

		// populate server info hash into list box here
		private void PopulateServerInfo(Hashtable htServerInfo)
		{
			// Each variable becomes a row with the key in column 1 and the value in column 2.
			// Afterwards the rows are sorted by key through SortList(1).
			IDictionaryEnumerator id = htServerInfo.GetEnumerator();

			// clear listbox
			lsvServerInfo.Items.Clear();

			lsvServerInfo.BeginUpdate();

			while(id.MoveNext())			
			{
				

				ListViewItem itemx = new ListViewItem();
				itemx.SubItems.Add(Convert.ToString(id.Key));
				itemx.SubItems.Add(Convert.ToString(id.Value));
				lsvServerInfo.Items.Add(itemx);
			}
		

			this.SortList(1);
			lsvServerInfo.EndUpdate();


		}

		private void lsvServerInfo_SelectedIndexChanged(object sender, System.EventArgs e)
		{
		
		}

		/// <summary>
		/// Compares two rows by the text of one column using String.Compare, which is
		/// culture-sensitive and case-sensitive. The order is always ascending.
		/// </summary>
		private class ListViewItemComparer : IComparer 
		{ 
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
				return String.Compare(((ListViewItem)x).SubItems[col].Text, ((ListViewItem)y).SubItems[col].Text); 
			} 
		} 
		/// <summary>
		/// Clicking a column sorts by it. Clicking the hidden column 0 compares only empty texts.
		/// </summary>
		private void lsvServerInfo_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e)
		{
			// Set the ListViewItemSorter property to a new ListViewItemComparer 
			// object. 
			SortList(e.Column);
		}

		/// <summary>
		/// Installs a new comparer for the given column and sorts at once; the comparer stays in
		/// place for later additions.
		/// </summary>
		private void SortList(int iColumn)
		{
			this.lsvServerInfo.ListViewItemSorter = new ListViewItemComparer(iColumn);

			// Call the sort method to manually sort.
			this.lsvServerInfo.Sort();
		

		}

		// execute button pressed - config is available now
		private void btnExecute_Click(object sender, System.EventArgs e)
		{
			// Queues exec with the selected cfg name; nothing happens without a selection.
			if (lsbConfig.SelectedIndex > -1)
			{
				SendToServer("exec " + lsbConfig.SelectedItem.ToString());
			}
		}

		// get server screenshot
		private void btnGetSS_Click(object sender, System.EventArgs e)
		{
			// Queues one PB screenshot request per selected row, using the player's slot. It stops
			// at the first row index past the player count.
			for(int i = 0; i < listView1.SelectedItems.Count; i++)
			{
				int iSelectedIndex = listView1.SelectedItems[i].Index;
				if (iSelectedIndex >= mServerData.mPlayers.Count)
				{
					return;
				}
				CoDServerPlayer player = (CoDServerPlayer)mServerData.mPlayers[iSelectedIndex];
				string strSendToServer;
				strSendToServer = "pb_sv_getss " + player.mSlot;
				SendToServer(strSendToServer);
			}
		}

		private void btnGetBanList_Click(object sender, System.EventArgs e)
		{
			SendToServer("pb_sv_banlist");
			// Arms the flag so that the next reply containing "PB-Admin" is written to a log file
			// and opened.
			mShowPBAdminData = true;
		}

		private void btnGetCVARList_Click(object sender, System.EventArgs e)
		{
			SendToServer("pb_sv_cvarlist");
			mShowPBAdminData = true;
		}

		private void btnGetPlayers_Click(object sender, System.EventArgs e)
		{
			SendToServer("pb_sv_plist");
			mShowPBAdminData = true;
		}

		/// <summary>
		/// Switches kick and ban to slot-based commands and shows the PB-only buttons.
		/// </summary>
		private void EnablePBControls()
		{
			mPBEnabled = true;
			btnGetSS.Visible = true;
			btnGetBanList.Visible = true;
			btnGetCVARList.Visible = true;
			btnGetPlayers.Visible = true;
			btnGetSS.Visible = true;
		}

		/// <summary>
		/// The flag is cleared after the first matching reply, so later PB output only goes to the
		/// console.
		/// </summary>
		private void HandlePBAdmin(ref string data)
		{
			SendToWordPad("PB Server Info", "pblog", ref data);
			mShowPBAdminData = false;
		}

		/// <summary>
		/// Picks random file names until it finds one not present in the current directory; for
		/// example, prefix "player" and 12345 give "player12345.log". The text is written as ASCII,
		/// so characters outside ASCII become '?'. The file is left on disk after WordPad opens it.
		/// </summary>
		private void SendToWordPad(string reason, string prefix, ref string data)
		{
			Random rnd = new Random();
			int number;
			string path;
			do
			{
				number = rnd.Next();
				path = prefix + Convert.ToString(number) + ".log";
			
			} while(File.Exists(path));


			FileStream objLog = File.Create(path);
			string fileData = reason + "\n\n" + data;
			
			byte[] info = Encoding.ASCII.GetBytes(fileData);
			// Add some information to the file.
			objLog.Write(info, 0, info.Length);
			objLog.Close();
			Process.Start("Wordpad", path);




		}

		// set password button pressed
		// password is taken from txtbox
		private void btnSetPassword_Click(object sender, System.EventArgs e)
		{
			// An empty box sends nothing; clearing the password goes through btnClearPassword
			// instead.
			if (txtServerPassword.Text != "")
			{
				SendToServer("g_password " + txtServerPassword.Text);
			}
		}

		// clear the password button
		private void btnClearPassword_Click(object sender, System.EventArgs e)
		{
			txtServerPassword.Text = "";
			// Clearing sends g_password followed by a single double-quote character as its
			// argument.
			string dq = "\"";
			SendToServer("g_password " + dq);
		}

		private void SetTabName(string strText)
		{
			Form1 objForm = (Form1)MdiParent;
			foreach(TabPage objTab in objForm.tabControl1.TabPages)
			{
			}


		}
		/// <summary>
		/// Queues status first and info second, so the replies update players and then title and
		/// protocol.
		/// </summary>
		private void btnRefreshServer_Click(object sender, System.EventArgs e)
		{
			// get server info
			SendToServer("getstatus");
			SendToServer("getinfo");
		}

		/// <summary>
		/// The local password is updated right after queuing the change, so later commands use the
		/// new one. Commands already queued still carry the old password, including this one.
		/// </summary>
		private void btnSetRconPassword_Click(object sender, System.EventArgs e)
		{
			if (txtRconPassword.Text != "")
			{
				if (mProtocol == 6)
				{
					SendToServer("rconpassword " + txtRconPassword.Text);
				}
				else
				{
					SendToServer("rcon_password " + txtRconPassword.Text);
				}
				// update local rcon password ...
				txtPassword.Text = txtRconPassword.Text;
			}
		}

		private void btnClearRconPassword_Click(object sender, System.EventArgs e)
		{
			// Uses the same protocol switch as setting the password, with a single double-quote
			// character as the value.
			txtRconPassword.Text = "";
			string dq = "\"";
			if (mProtocol == 6)
			{
				SendToServer("rconpassword " + dq);
			}
			else
			{
				SendToServer("rcon_password " + dq);
			}

		}

		/// <summary>
		/// Re-requests only the cfg directory listing.
		/// </summary>
		private void btnCfgFiles_Click(object sender, System.EventArgs e)
		{
			// refresh cfg file list only
			SendToServer("dir / .cfg"); // get cfg files
	
				
		}

		// request from the rcon listner to play nice
		private void CODDataRec(object sender, System.EventArgs e)
		{
			// Every reply is shown in the console before it is parsed, so even packets held back
			// by BufferData appear there. The window message is sent after the text is appended.
			CODDataEventArgs cdea = (CODDataEventArgs)e;




			rtbConsole.AppendText(cdea.mData);
			rtbConsole.AppendText("\r\n");

			SendMessage(rtbConsole.Handle, 0x115, 7,0); 

			ParseIncomingData(ref cdea.mData);
		}
	}
}
