/*
 * Shows a live two-clan match view for one game server, polling it over UDP and sorting players
 * into clans by the start of their names. A one-second timer reads the "address" attribute of
 * mXmlNode, connects and starts a background receive thread on its first tick, and then alternates
 * getStatus and getInfo requests. The listener thread hands each datagram to the form's thread
 * with BeginInvoke, where ParseIncomingData fills mServerData and redraws the player and info
 * lists. Every 30 ticks the clan totals are recomputed, and their growth is added to the live
 * table and to the running totals.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Text;
using System.Xml;

namespace SyreZo
{
	public class FormMatchMode : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ListView lstTeam1;
		private System.Windows.Forms.Label lblTotalKills1;
		private System.Windows.Forms.Label lblTotalKills2;

		/// <summary>
		/// Server variables and player list, filled by CoDDataParser and read by the populate and
		/// scoring methods.
		/// </summary>
		private CoDServerData mServerData;
		private System.Threading.Thread udpThread;
		private bool blnIsThreadActive;
		private SyreZo.CodUdpClient udpClient;
		/// <summary>
		/// Stop flag that the listener loop checks on each pass.
		/// </summary>
		private bool blnThreadStop;
		/// <summary>
		/// Set by the owner; its "address" attribute must hold "host:port", and the timer does
		/// nothing while it is null.
		/// </summary>
		public System.Xml.XmlNode mXmlNode;

		private System.Windows.Forms.Timer timer1;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// False until the first tick has connected and started the listener.
		/// </summary>
		private bool mInit;
		private string mTeam1Name;
		private string mTeam2Name;

		private System.Windows.Forms.Button btnResetTeams;
		private System.Windows.Forms.Button btnResetScore;
		private System.Windows.Forms.ListView lstTeam2;
		
		private System.Windows.Forms.TextBox txtClan1;
		private System.Windows.Forms.TextBox txtClan2;
		private System.Windows.Forms.Button btnSetClan1;
		private System.Windows.Forms.Button btnSetClan2;
		private System.Windows.Forms.ListView lstLive;
		private System.Windows.Forms.ListView lstInfo;

		/// <summary>
		/// Tick counter: even ticks request status and odd ticks request info, multiples of 30
		/// start a scoring round, and mMod / 30 numbers the rows in the live table.
		/// </summary>
		private int mMod;

		/// <summary>
		/// Clan totals over the players in the latest status reply.
		/// </summary>
		private int mScore1;
		private int mScore2;

		/// <summary>
		/// Totals added up across rounds and shown in the two labels.
		/// </summary>
		private int mFullScore1;
		private int mFullScore2;

		/// <summary>
		/// Totals from the previous round, used to work out each round's gain.
		/// </summary>
		private int mOldScore1;
		private int mOldScore2;

		public FormMatchMode()
		{
			InitializeComponent();

			// Column 0 is zero-width because it holds the item's own text, which stays empty; each
			// SubItems.Add call fills the next column from 1 on.
			lstTeam1.Columns.Add("", 0, HorizontalAlignment.Left);
			lstTeam1.Columns.Add("Name", 250, HorizontalAlignment.Left);
			lstTeam1.Columns.Add("Score", 100, HorizontalAlignment.Left);
			lstTeam1.Columns.Add("Ping", 100, HorizontalAlignment.Left);
			
			lstTeam2.Columns.Add("", 0, HorizontalAlignment.Left);
			lstTeam2.Columns.Add("Name", 250, HorizontalAlignment.Left);
			lstTeam2.Columns.Add("Score", 100, HorizontalAlignment.Left);
			lstTeam2.Columns.Add("Ping", 100, HorizontalAlignment.Left);
			
			lstInfo.Columns.Add("", 0, HorizontalAlignment.Left);
			lstInfo.Columns.Add("  ", 150, HorizontalAlignment.Left);
			lstInfo.Columns.Add(" data ", 250, HorizontalAlignment.Left);

			lstLive.Columns.Add("", 0, HorizontalAlignment.Left);
			lstLive.Columns.Add("  ", 100, HorizontalAlignment.Left);
			lstLive.Columns.Add(" Clan1  ", 60, HorizontalAlignment.Left);
			lstLive.Columns.Add(" Clan2  ", 60, HorizontalAlignment.Left);

			// Same as the defaults in txtClan1 and txtClan2.
			mTeam1Name = "Clan1";
			mTeam2Name = "Clan2";

			mMod = 0;

			mScore1 = 0;
			mScore2 = 0;

			mFullScore1 = 0;
			mFullScore2 = 0;

			// The UDP client is created once here and is only connected later, by
			// CreateListenerThread.
			mServerData = new CoDServerData();
			udpClient = new CodUdpClient();
			mInit = false;

		}

		protected override void Dispose( bool disposing )
		{
			if(disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}


		/// <summary>
		/// The timer is enabled here with a 1000 ms interval, so ticks may start before mXmlNode is
		/// set; timer1_Tick returns early in that case.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.lstTeam1 = new System.Windows.Forms.ListView();
			this.lstTeam2 = new System.Windows.Forms.ListView();
			this.lblTotalKills1 = new System.Windows.Forms.Label();
			this.lblTotalKills2 = new System.Windows.Forms.Label();
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			this.btnResetTeams = new System.Windows.Forms.Button();
			this.btnResetScore = new System.Windows.Forms.Button();
			this.txtClan1 = new System.Windows.Forms.TextBox();
			this.txtClan2 = new System.Windows.Forms.TextBox();
			this.btnSetClan1 = new System.Windows.Forms.Button();
			this.btnSetClan2 = new System.Windows.Forms.Button();
			this.lstLive = new System.Windows.Forms.ListView();
			this.lstInfo = new System.Windows.Forms.ListView();
			this.SuspendLayout();
			// 
			// lstTeam1
			// 
			this.lstTeam1.Location = new System.Drawing.Point(8, 48);
			this.lstTeam1.Name = "lstTeam1";
			this.lstTeam1.Size = new System.Drawing.Size(320, 248);
			this.lstTeam1.TabIndex = 0;
			this.lstTeam1.View = System.Windows.Forms.View.Details;
			// 
			// lstTeam2
			// 
			this.lstTeam2.Location = new System.Drawing.Point(360, 48);
			this.lstTeam2.Name = "lstTeam2";
			this.lstTeam2.Size = new System.Drawing.Size(320, 248);
			this.lstTeam2.TabIndex = 1;
			this.lstTeam2.View = System.Windows.Forms.View.Details;
			// 
			// lblTotalKills1
			// 
			this.lblTotalKills1.BackColor = System.Drawing.Color.Yellow;
			this.lblTotalKills1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(238)));
			this.lblTotalKills1.ForeColor = System.Drawing.SystemColors.AppWorkspace;
			this.lblTotalKills1.Location = new System.Drawing.Point(8, 312);
			this.lblTotalKills1.Name = "lblTotalKills1";
			this.lblTotalKills1.Size = new System.Drawing.Size(312, 23);
			this.lblTotalKills1.TabIndex = 4;
			this.lblTotalKills1.Text = "label1";
			// 
			// lblTotalKills2
			// 
			this.lblTotalKills2.BackColor = System.Drawing.SystemColors.ControlDarkDark;
			this.lblTotalKills2.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(238)));
			this.lblTotalKills2.ForeColor = System.Drawing.Color.Coral;
			this.lblTotalKills2.Location = new System.Drawing.Point(360, 312);
			this.lblTotalKills2.Name = "lblTotalKills2";
			this.lblTotalKills2.Size = new System.Drawing.Size(320, 23);
			this.lblTotalKills2.TabIndex = 5;
			this.lblTotalKills2.Text = "label1";
			// 
			// timer1
			// 
			this.timer1.Enabled = true;
			this.timer1.Interval = 1000;
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
			// 
			// btnResetTeams
			// 
			this.btnResetTeams.Location = new System.Drawing.Point(32, 360);
			this.btnResetTeams.Name = "btnResetTeams";
			this.btnResetTeams.TabIndex = 6;
			this.btnResetTeams.Text = "Reset Teams";
			this.btnResetTeams.Click += new System.EventHandler(this.btnResetTeams_Click);
			// 
			// btnResetScore
			// 
			this.btnResetScore.Location = new System.Drawing.Point(128, 360);
			this.btnResetScore.Name = "btnResetScore";
			this.btnResetScore.TabIndex = 7;
			this.btnResetScore.Text = "Reset Score";
			this.btnResetScore.Click += new System.EventHandler(this.btnResetScore_Click);
			// 
			// txtClan1
			// 
			this.txtClan1.Location = new System.Drawing.Point(8, 16);
			this.txtClan1.Name = "txtClan1";
			this.txtClan1.Size = new System.Drawing.Size(128, 20);
			this.txtClan1.TabIndex = 8;
			this.txtClan1.Text = "Clan1";
			// 
			// txtClan2
			// 
			this.txtClan2.Location = new System.Drawing.Point(360, 16);
			this.txtClan2.Name = "txtClan2";
			this.txtClan2.Size = new System.Drawing.Size(144, 20);
			this.txtClan2.TabIndex = 9;
			this.txtClan2.Text = "Clan2";
			// 
			// btnSetClan1
			// 
			this.btnSetClan1.Location = new System.Drawing.Point(200, 16);
			this.btnSetClan1.Name = "btnSetClan1";
			this.btnSetClan1.TabIndex = 10;
			this.btnSetClan1.Text = "Set";
			this.btnSetClan1.Click += new System.EventHandler(this.btnSetClan1_Click);
			// 
			// btnSetClan2
			// 
			this.btnSetClan2.Location = new System.Drawing.Point(552, 16);
			this.btnSetClan2.Name = "btnSetClan2";
			this.btnSetClan2.TabIndex = 11;
			this.btnSetClan2.Text = "Set";
			this.btnSetClan2.Click += new System.EventHandler(this.btnSetClan2_Click);
			// 
			// lstLive
			// 
			this.lstLive.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lstLive.Location = new System.Drawing.Point(8, 416);
			this.lstLive.Name = "lstLive";
			this.lstLive.Size = new System.Drawing.Size(320, 128);
			this.lstLive.TabIndex = 12;
			this.lstLive.View = System.Windows.Forms.View.Details;
			// 
			// lstInfo
			// 
			this.lstInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lstInfo.Location = new System.Drawing.Point(352, 416);
			this.lstInfo.Name = "lstInfo";
			this.lstInfo.Size = new System.Drawing.Size(320, 128);
			this.lstInfo.TabIndex = 13;
			this.lstInfo.View = System.Windows.Forms.View.Details;
			// 
			// FormMatchMode
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(696, 573);
			this.Controls.Add(this.lstInfo);
			this.Controls.Add(this.lstLive);
			this.Controls.Add(this.btnSetClan2);
			this.Controls.Add(this.btnSetClan1);
			this.Controls.Add(this.txtClan2);
			this.Controls.Add(this.txtClan1);
			this.Controls.Add(this.btnResetScore);
			this.Controls.Add(this.btnResetTeams);
			this.Controls.Add(this.lblTotalKills2);
			this.Controls.Add(this.lblTotalKills1);
			this.Controls.Add(this.lstTeam2);
			this.Controls.Add(this.lstTeam1);
			this.Name = "FormMatchMode";
			this.Text = "FormMatchMode";
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.Closing += new System.ComponentModel.CancelEventHandler(this.FormMatchMode_Closing);
			this.ResumeLayout(false);

		}

		// udp functions
		private int CreateListenerThread(ref string srvIP,ref string srvPort)
		{
			int srvPortInt;
			IPAddress srvIPAddr;

			// Only Connect is inside the try, so a malformed address or port throws from these
			// parse calls to the caller.
			srvIPAddr = IPAddress.Parse(srvIP);		
			srvPortInt = System.Convert.ToInt32(srvPort);

			try 
			{

				udpClient.Connect(srvIPAddr, srvPortInt);

			}
			catch(System.Exception)
			{
				// Returns 0 if Connect fails, -1 if the thread cannot start, and 1 on success.
				return 0;
			}

			// An earlier listener is told to stop and is interrupted before its reference is
			// replaced.
			if(blnIsThreadActive)
			{
				blnThreadStop = true;
				udpThread.Interrupt();
			}

			try
			{
				udpThread = new Thread(new ThreadStart(this.UdpListenerFunction));
				udpThread.Start();
				blnIsThreadActive = true;
			}
			catch (System.Exception)
			{ 
				return -1;
			}

			return 1;
		}

		public void UdpListenerFunction ()
		{

			byte[] dataReceived;
			string dataString;
			IPEndPoint ep = null;
		
			try
			{				
	
				blnThreadStop = false;

				while (blnThreadStop == false)
				{
					// no Application.DoEvents() here: the forms' messages are for the forms' thread
					try
					{
						// Blocks until a datagram arrives; ep receives the sender's endpoint.
						dataReceived = udpClient.Receive(ref ep);
					}
					catch (SocketException)
					{
						// the server is unreachable for now: keep listening until the form closes
						continue;
					}
					if(dataReceived.Length > 0)
					{
						// Datagrams are decoded as ASCII; empty ones are ignored.
						dataString = System.Text.Encoding.ASCII.GetString(dataReceived);
						// the lists and the players belong to the form's thread
						this.BeginInvoke(new ParseDelegate(ParseIncomingData), new object[]{dataString});
					}
				}
			}
			catch (SocketException)
			{ 	
			}

		}

		private delegate void ParseDelegate(ref string dataReceived);

		private void ParseIncomingData(ref string dataReceived)
		{
			CoDDataParser.CodCommands codCommand;
			// The print prefix is stripped before GetCommand classifies the reply.
			CoDDataParser.RemovePrint(ref dataReceived);
			codCommand = CoDDataParser.GetCommand(ref dataReceived);

			switch(codCommand)
			{
				case CoDDataParser.CodCommands.COD_INFO:
					if(dataReceived.StartsWith("infoResponse"))
					{
						// Drops the 12-character "infoResponse" marker; SkipFeeds then moves the
						// offset past the leading line feeds.
						dataReceived = dataReceived.Substring(12, dataReceived.Length - 12);
					}
					int infoOffset = 0;
					CoDDataParser.SkipFeeds(ref dataReceived, ref infoOffset);
					dataReceived = dataReceived.Substring(infoOffset, dataReceived.Length - infoOffset);
					CoDDataParser.ParseInfo(ref dataReceived, ref mServerData);
					// Info is drawn first, then the player lists are refreshed.
					PopulateInfo();
					PopulatePlayers();
					break;
				case CoDDataParser.CodCommands.COD_INFOSTATUS:
					int statusOffset = 0;
					CoDDataParser.SkipFeeds(ref dataReceived, ref statusOffset);
					dataReceived = dataReceived.Substring(statusOffset, dataReceived.Length - statusOffset);
					// Clearing first makes each status reply replace the roster rather than add to
					// it.
					mServerData.mPlayers.Clear();
					CoDDataParser.ParseInfoStatus(ref dataReceived, ref mServerData);
					PopulatePlayers();
					break;
				default:
					break;
			}
		}


		private void timer1_Tick(object sender, System.EventArgs e)
		{
			if(mXmlNode == null || mXmlNode.Attributes == null)
				return;
			
			XmlNode  currentNode = mXmlNode.Attributes.GetNamedItem("address");
			string addressValue = currentNode.Value;

			// The part before the first colon becomes the IP and the rest the port; without a
			// colon the index is -1 and Substring throws.
			int index = addressValue.IndexOf(':');

			string strIP = addressValue.Substring(0, index );
			string strPort =  addressValue.Substring(index + 1);

			if(mInit == true)
			{
				// mMod is 0 on the first polling tick and after Reset Teams, so a separator row
				// with the map name opens the table.
				if(mMod == 0)
				{
					UnderlineScoreTable();
				}

				// after 30 secs

				if(mMod % 30 == 0)
				{
					// Runs about every 30 seconds. Example: old 10/4 and new 13/4 add a "+3 / +0"
					// row and raise the full totals by 3/0. If one total falls, for example after
					// a map change resets player scores, the first branch is still taken when the
					// other total rose (old 10/4, new 12/2 gives +2/-2).
					mOldScore1 = mScore1;
					mOldScore2 = mScore2;
			
					CalculateTotalScores(ref mScore1, ref mScore2);

					if(mOldScore1 < mScore1 || mOldScore2 < mScore2)
					{
						AddScoreTable((mScore1 - mOldScore1), (mScore2 - mOldScore2));
						mFullScore1 = mFullScore1 + (mScore1 - mOldScore1);
						mFullScore2 = mFullScore2 + (mScore2 - mOldScore2);
					}

					else if(mOldScore1 > mScore1 || mOldScore2 > mScore2)
					{
						// When a total falls and neither rose, a separator is drawn and the new
						// totals themselves count as the round's gain.
						UnderlineScoreTable();
						AddScoreTable(mScore1, mScore2);
						mFullScore1 = mFullScore1 + mScore1;
						mFullScore2 = mFullScore2 + mScore2;
					}

					lblTotalKills1.Text = System.Convert.ToString(mFullScore1);
					lblTotalKills2.Text = System.Convert.ToString(mFullScore2);
				}
				
				if(mMod % 2 == 0)
				{
					RequestStatus(ref strIP, ref strPort);
				}
				else
				{
					RequestInfo(ref strIP, ref strPort);
				}

				mMod++;
			}
			else
			{
				// mInit is set whatever CreateListenerThread returns, so later ticks only send
				// requests.
				CreateListenerThread(ref strIP, ref strPort);
				RequestStatus(ref strIP, ref strPort);
				mInit = true;
			}
		}


		/// <summary>
		/// Sends "getStatus" with no endpoint, so where it goes depends on the earlier Connect.
		/// </summary>
		private void RequestStatus(ref string srvIP, ref string srvPort)
		{
			IPAddress srvIPAddr;
			int srvPortInt;

			srvIPAddr = IPAddress.Parse(srvIP);
			srvPortInt = System.Convert.ToInt32(srvPort);

			ASCIIEncoding asen = new ASCIIEncoding();
			udpClient.Send(asen.GetBytes("getStatus"), System.Text.Encoding.ASCII.GetByteCount("getStatus"));								
		}

		/// <summary>
		/// Same as RequestStatus, but sends "getInfo".
		/// </summary>
		private void RequestInfo(ref string srvIP, ref string srvPort)
		{
			IPAddress srvIPAddr;
			int srvPortInt;

			srvIPAddr = IPAddress.Parse(srvIP);
			srvPortInt = System.Convert.ToInt32(srvPort);

			ASCIIEncoding asen = new ASCIIEncoding();
			udpClient.Send(asen.GetBytes("getInfo"), System.Text.Encoding.ASCII.GetByteCount("getInfo"));								
		}


		private void FindTeamNames()
		{
		}

		/// <summary>
		/// Rebuilds both team lists from mServerData. A player joins a clan only if the clan name's
		/// last occurrence in the colour-stripped name is at index 0; for clan "AB", the name
		/// "ABxAB" gives 3 and is left out. If clan 2 is "*", every player not in clan 1 goes to
		/// team 2.
		/// </summary>
		private void PopulatePlayers()
		{
			lstTeam1.BeginUpdate();
			lstTeam2.BeginUpdate();
			
			lstTeam1.Items.Clear();
			lstTeam2.Items.Clear();

			for(int i = 0; i < mServerData.mPlayers.Count; i++)
			{
				CoDServerPlayer player = (CoDServerPlayer) mServerData.mPlayers[i];
				string noColorsName = CoDDataParser.RemoveColors(ref player.mName);

				int clan1Pos = noColorsName.LastIndexOf(mTeam1Name);
				int clan2Pos = noColorsName.LastIndexOf(mTeam2Name);

				if(clan1Pos != -1 || clan2Pos != -1 || mTeam2Name == "*")
				{
					if(clan1Pos == 0)
					{
						System.Windows.Forms.ListViewItem  item = new System.Windows.Forms.ListViewItem();
						item.SubItems.Add(noColorsName);
						item.SubItems.Add(System.Convert.ToString(player.mScore));
						item.SubItems.Add(System.Convert.ToString(player.mPing));
						lstTeam1.Items.Add(item);
					}
					else if(clan2Pos == 0 || mTeam2Name == "*")
					{
						System.Windows.Forms.ListViewItem  item = new System.Windows.Forms.ListViewItem();
						item.SubItems.Add(noColorsName);
						item.SubItems.Add(System.Convert.ToString(player.mScore));
						item.SubItems.Add(System.Convert.ToString(player.mPing));
						lstTeam2.Items.Add(item);

					}
				}
			}

			lstTeam1.EndUpdate();
			lstTeam2.EndUpdate();

		}

		private void btnSetClan2_Click(object sender, System.EventArgs e)
		{
			// New names take effect on the next populate or scoring pass.
			mTeam2Name = txtClan2.Text;
		}

		private void btnSetClan1_Click(object sender, System.EventArgs e)
		{
			mTeam1Name = txtClan1.Text;		
		}

		private void FormMatchMode_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Closing the client lets the blocked Receive return, so the loop can see the stop
			// flag.
			if(blnIsThreadActive == true)
			{
				blnThreadStop = true;
				udpClient.Close();
				udpThread.Interrupt();
			}

			// Removes whichever tab is selected in the parent Form1's tab control.
			Form1 form = (Form1)this.MdiParent;
			form.tabControl1.TabPages.RemoveAt(form.tabControl1.SelectedIndex);
		}

		private void PopulateInfo()
		{
			lstInfo.BeginUpdate();

			lstInfo.Items.Clear();

			System.Windows.Forms.ListViewItem item = new System.Windows.Forms.ListViewItem();
			
			item.SubItems.Add("mapname");
			// Shows the map and game type from the last info reply.
			item.SubItems.Add(mServerData.mVariables["mapname"].ToString());

			lstInfo.Items.Add(item);

			item = new System.Windows.Forms.ListViewItem();
			item.SubItems.Add("g_gametype");
			item.SubItems.Add(mServerData.mVariables["g_gametype"].ToString());

			lstInfo.Items.Add(item);

			lstInfo.EndUpdate();
		}

		/// <summary>
		/// Uses the same clan rule as PopulatePlayers; change both together so the lists and the
		/// totals agree.
		/// </summary>
		private void CalculateTotalScores(ref int score1, ref int score2)
		{
			score1 = 0;
			score2 = 0;

			for(int i=0; i < mServerData.mPlayers.Count; i++)
			{
				CoDServerPlayer player = (CoDServerPlayer) mServerData.mPlayers[i];
				string noColorsName = CoDDataParser.RemoveColors(ref player.mName);

				int clan1Pos = noColorsName.LastIndexOf(mTeam1Name);
				int clan2Pos = noColorsName.LastIndexOf(mTeam2Name);

				if(clan1Pos != -1 || clan2Pos != -1 || mTeam2Name == "*")
				{
					if(clan1Pos == 0)
					{
						score1 = score1 + player.mScore;
					}
					else if(clan2Pos == 0 || mTeam2Name == "*")
					{
						score2 = score2 + player.mScore;
					}
				}
			}
		}

		private void AddScoreTable(int score1, int score2)
		{
			System.Windows.Forms.ListViewItem item = new System.Windows.Forms.ListViewItem();

			// Row label from the round number: it runs before mMod is incremented, so the tick at
			// mMod 60 writes ".2.".
			item.SubItems.Add ("." + System.Convert.ToString(mMod / 30) + ".");
			item.SubItems.Add ("+" + score1.ToString());
			item.SubItems.Add ("+" + score2.ToString());

			lstLive.Items.Add(item);
		}

		private void UnderlineScoreTable()
		{
			System.Windows.Forms.ListViewItem item = new System.Windows.Forms.ListViewItem();

			// Convert.ToString turns a null map name into an empty string, so the separator can be
			// drawn before any info reply.
			item.SubItems.Add(Convert.ToString(mServerData.mVariables["mapname"]) + "");
			item.SubItems.Add("...........");
			item.SubItems.Add("...........");
			lstLive.Items.Add(item);
		}

		private void btnResetTeams_Click(object sender, System.EventArgs e)
		{
			// Zeroes every counter; with mMod back at 0, the next tick draws a separator and
			// starts a new round. The live table is left as it is.
			mScore1 = 0;
			mScore2 = 0;

			mFullScore1 = 0;
			mFullScore2 = 0;

			mOldScore1 = 0;
			mOldScore2 = 0;

			mMod = 0;



			lblTotalKills1.Text = System.Convert.ToString(mFullScore1);
			lblTotalKills2.Text = System.Convert.ToString(mFullScore2);


		}

		private void btnResetScore_Click(object sender, System.EventArgs e)
		{
			// Clears only the live table's rows; totals and counters are kept.
			lstLive.Items.Clear();
		}

	}
}
