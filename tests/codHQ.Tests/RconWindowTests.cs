using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace SyreZo.Tests
{
	// jobs 8-13: the rcon window, as Main Menu > New Connection opens it
	public class RconWindowTests
	{
		// connects to the stand-in and waits for the first status and what it asks for
		static NewConnection Connect(Form1 main, StandIn server, string password = "secret")
		{
			Ui.Click(main, "menuItem2");
			NewConnection rcon = main.MdiChildren.OfType<NewConnection>().Last();
			rcon.txtIP.Text = "127.0.0.1";
			rcon.txtPort.Text = Convert.ToString(server.Port);
			Ui.Get<TextBox>(rcon, "txtPassword").Text = password;
			Ui.Get<Timer>(rcon, "tmSend").Interval = 100;
			Ui.Click(rcon, "btnConnect");
			Ui.WaitFor(() => Ui.Get<ListView>(rcon, "listView1").Items.Count > 0, "players");
			return rcon;
		}

		static void Tab(NewConnection rcon, string page)
		{
			Ui.Get<TabControl>(rcon, "tabControl1").SelectedTab = Ui.Get<TabPage>(rcon, page);
		}

		static void Console(NewConnection rcon, string command)
		{
			TextBox line = Ui.Get<TextBox>(rcon, "txtConsole");
			line.Text = command;
			Ui.Raise(rcon, "txtConsole_KeyPress", line, new KeyPressEventArgs('\r'));
		}

		static string Text(NewConnection rcon, string box)
		{
			return Ui.Get<Control>(rcon, box).Text;
		}

		[Fact]
		public void ConnectShowsTheServerAndAsksForItsFilesMapsAndRotation()
		{
			using (StandIn server = new StandIn("cod1-sd.json"))
			{
				Ui.Run(main =>
				{
					NewConnection rcon = Connect(main, server);
					Ui.WaitFor(() => Text(rcon, "txtDefaultMap") != "" && Ui.Texts(Ui.Get<ListView>(rcon, "listView1").Items)[0].StartsWith("1|"), "rotation and PB slots");

					Assert.Equal("Red Barracks SD", rcon.Text);
					Assert.Contains("g_gametype|sd", Ui.Texts(Ui.Get<ListView>(rcon, "lsvServerInfo").Items));
					Assert.Equal("mp_carentan", Text(rcon, "txtCurrentMap"));
					Assert.Contains("2|[AB]Private Ryan|7|95", Ui.Texts(Ui.Get<ListView>(rcon, "listView1").Items));
					Assert.Equal(new[] { "server.cfg", "tdm.cfg" }, Ui.Texts(Ui.Get<ListBox>(rcon, "lsbConfig").Items));
					Assert.Equal(new[] { "mp_brecourt", "mp_carentan", "mp_depot", "mp_harbor" }, Ui.Texts(Ui.Get<ListBox>(rcon, "lsbMaps").Items));
					Assert.StartsWith("gametype sd map mp_carentan", Text(rcon, "txtCurrentMapRotation"));
					Assert.Equal("mp_carentan", Text(rcon, "txtDefaultMap"));
					Tab(rcon, "tabPage2");
					Assert.True(Ui.Get<Button>(rcon, "btnGetBanList").Visible);
				});
			}
		}

		[Fact]
		public void ConsoleSendsThroughRconAndShowsEveryReply()
		{
			using (StandIn server = new StandIn("cod2-hq.json"))
			{
				Ui.Run(main =>
				{
					NewConnection rcon = Connect(main, server);
					RichTextBox shown = Ui.Get<RichTextBox>(rcon, "rtbConsole");
					Console(rcon, "g_gametype");
					Ui.WaitFor(() => shown.Text.Contains("\"g_gametype\" is:\"hq^7\""), "the cvar");

					int before = shown.Text.Length;
					Console(rcon, "");	// an empty line is not sent
					Ui.Get<TextBox>(rcon, "txtPassword").Text = "wrong";
					Console(rcon, "status");
					Ui.WaitFor(() => shown.Text.Contains("Bad rconpassword."), "the refusal");
					Assert.DoesNotContain("map:", shown.Text.Substring(before));
				});
			}
		}

		[Fact]
		public void PlayersTabInfoKickAndScreenshotWithPunkBuster()
		{
			using (StandIn server = new StandIn("cod1-sd.json"))
			{
				Ui.Run(main =>
				{
					NewConnection rcon = Connect(main, server);
					ListView players = Ui.Get<ListView>(rcon, "listView1");
					Ui.WaitFor(() => Ui.Texts(players.Items)[0].StartsWith("1|"), "PB slots");
					Tab(rcon, "tabPage3");

					players.Items[1].Selected = true;
					Ui.Click(rcon, "btnPlayerInfo");
					Ui.WaitFor(() => Directory.GetFiles(".", "player*.log").Length == 1, "the player info");
					Assert.Contains("[AB]Private Ryan", File.ReadAllText(Directory.GetFiles(".", "player*.log")[0]));

					players.Items[1].Selected = true;
					Ui.Click(rcon, "btnGetSS");
					Ui.WaitFor(() => Text(rcon, "rtbConsole").Contains("Screen Shot requested from 2 [AB]Private Ryan"), "the screenshot");

					players.Items[1].Selected = true;
					Ui.Click(rcon, "btnPlayerKick");
					Ui.WaitFor(() => players.Items.Count == 3, "the kick");
					Assert.DoesNotContain("Private Ryan", server.State);
				});
			}
		}

		[Fact]
		public void PlayersTabBansByNameWithoutPunkBuster()
		{
			using (StandIn server = new StandIn("cod2-hq.json"))
			{
				Ui.Run(main =>
				{
					NewConnection rcon = Connect(main, server);
					ListView players = Ui.Get<ListView>(rcon, "listView1");
					Tab(rcon, "tabPage3");
					players.Items[0].Selected = true;
					Ui.Click(rcon, "btnPlayerBan");
					Ui.WaitFor(() => players.Items.Count == 2, "the ban");
					Assert.Contains("\"bans\": [\n  \"^5Monty\"", server.State);
				});
			}
		}

		[Fact]
		public void ServerTabExecutesCfgSetsPasswordsAndShowsPBLists()
		{
			using (StandIn server = new StandIn("cod1-sd.json"))
			{
				Ui.Run(main =>
				{
					NewConnection rcon = Connect(main, server);
					Ui.WaitFor(() => Ui.Texts(Ui.Get<ListView>(rcon, "listView1").Items)[0].StartsWith("1|"), "files, maps, rotation and PB slots");
					Tab(rcon, "tabPage2");

					Ui.Get<ListBox>(rcon, "lsbConfig").SelectedItem = "tdm.cfg";
					Ui.Click(rcon, "btnExecute");
					Ui.Click(rcon, "btnSetPassword");	// empty box: nothing sent
					Ui.Get<TextBox>(rcon, "txtServerPassword").Text = "join";
					Ui.Click(rcon, "btnSetPassword");
					Ui.Get<TextBox>(rcon, "txtRconPassword").Text = "newpw";
					Ui.Click(rcon, "btnSetRconPassword");
					Ui.Click(rcon, "btnGetBanList");
					Ui.WaitFor(() => Directory.GetFiles(".", "pblog*.log").Length == 1, "the PB ban list");

					Assert.Contains("Ban List", File.ReadAllText(Directory.GetFiles(".", "pblog*.log")[0]));
					Assert.Contains("\"g_gametype\": \"tdm\"", server.State);
					Assert.Contains("\"g_password\": \"join\"", server.State);
					Assert.Contains("\"rconpassword\": \"newpw\"", server.State);

					Ui.Click(rcon, "btnClearPassword");
					Ui.WaitFor(() => server.State.Contains("\"g_password\": \"\""), "the cleared password");
				});
			}
		}

		[Fact]
		public void MapsTabRunsMapsAndTheCurrentMapFollows()
		{
			using (StandIn server = new StandIn("cod2-hq.json"))
			{
				Ui.Run(main =>
				{
					NewConnection rcon = Connect(main, server);
					Tab(rcon, "tabPage5");
					ListBox maps = Ui.Get<ListBox>(rcon, "lsbMaps");
					Ui.Click(rcon, "btnRunSelectedMap");	// no map selected: nothing sent
					Ui.Click(rcon, "btnPopulateMaps");
					Ui.WaitFor(() => maps.Items.Count == 3 && Text(rcon, "txtDefaultMap") == "mp_toujane", "maps");

					maps.SelectedItem = "mp_dawnville";
					Ui.Click(rcon, "btnRunSelectedMap");
					Ui.WaitFor(() => Text(rcon, "txtCurrentMap") == "mp_dawnville", "the selected map");
					Assert.Contains("\"mapname\": \"mp_dawnville\"", server.State);

					Ui.Click(rcon, "btnMapRotate");
					Ui.WaitFor(() => Text(rcon, "txtCurrentMap") == "mp_toujane", "the next map");
					Ui.Click(rcon, "btnMapRotate");
					Ui.WaitFor(() => Text(rcon, "txtCurrentMap") == "mp_burgundy", "the map after");
					Ui.Click(rcon, "btnRunDefaultMap");
					Ui.WaitFor(() => Text(rcon, "txtCurrentMap") == "mp_toujane", "the default map");
				});
			}
		}

		[Fact]
		public void RotationTabRewritesAndSendsTheRotation()
		{
			using (StandIn server = new StandIn("cod1-sd.json"))
			{
				Ui.Run(main =>
				{
					NewConnection rcon = Connect(main, server);
					Tab(rcon, "tabPage6");
					Ui.Click(rcon, "btnPopulateMapRotation");
					Ui.WaitFor(() => Text(rcon, "txtCurrentMapRotation") != "", "the rotation");

					Ui.Click(rcon, "btnCopyCurrent");
					Ui.Click(rcon, "rbTDM");
					Assert.Equal("gametype tdm map mp_carentan gametype tdm map mp_harbor gametype tdm map mp_depot", Text(rcon, "txtNewMapRotation"));
					Ui.Click(rcon, "btnSendNewRotation");
					Ui.WaitFor(() => server.State.Contains("\"sv_mapRotationCurrent\": \"gametype tdm map mp_harbor"), "the new rotation");
					Assert.Contains("\"g_gametype\": \"tdm\"", server.State);

					Ui.Click(rcon, "btnClear");
					Assert.Equal("gametype xxx map xxxxxx", Text(rcon, "txtNewMapRotation"));
				});
			}
		}
	}
}
