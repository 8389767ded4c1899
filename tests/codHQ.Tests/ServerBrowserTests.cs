/*
 * Drives the server browser and match mode windows through the Ui helpers, against StandIn stub
 * processes that act as master and game servers on 127.0.0.1. Each test builds the player settings
 * with Settings, and Ui.Run writes them to cfg/rconCfg.xml in a fresh folder before Form1 starts.
 * Open and Search find the newest browser window among Form1's MDI children and wait on its list,
 * while Ui.Answer must be armed before the click that shows a dialog, because the dialog's modal
 * loop blocks the test body. The MDI windows are read through their private fields by name.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace SyreZo.Tests
{
	// jobs 14-18: the server browser (Main Menu > COD1 / COD2 Servers) and match mode
	public class ServerBrowserTests
	{
		/// <summary>
		/// Takes the last FormQuery because earlier browsers may still be open, and shortens
		/// tmSendQuery to 100 ms so the queries finish well within WaitFor's limit.
		/// </summary>
		static FormQuery Open(Form1 main, string menu)
		{
			Ui.Click(main, menu);
			FormQuery browser = main.MdiChildren.OfType<FormQuery>().Last();
			Ui.Get<Timer>(browser, "tmSendQuery").Interval = 100;
			return browser;
		}

		static ListView Rows(FormQuery browser)
		{
			return Ui.Get<ListView>(browser, "listQueried");
		}

		static string Settings(StandIn master, string game, string codPath = "")
		{
			// For game "COD2" this gives attributes codmasterCOD2, codpathCOD2, nameCOD2 and
			// passwordCOD2, with the master's address and, by default, an empty game path.
			return "<root><player codmaster" + game + "=\"" + master.Address + "\" codpath" + game + "=\"" + codPath + "\" name" + game + "=\"Tester\" password" + game + "=\"pw\" /></root>";
		}

		// Search asks the master from Settings, then each server it lists
		static FormQuery Search(Form1 main, string menu, int servers)
		{
			FormQuery browser = Open(main, menu);
			Ui.Click(browser, "btnQuery");
			// While a search runs, the button reads Stop; clicking it again cancels.
			Assert.Equal("Stop", Ui.Get<Button>(browser, "btnQuery").Text);
			// Waits for exactly as many rows as the master lists.
			Ui.WaitFor(() => Rows(browser).Items.Count == servers, "the servers");
			return browser;
		}

		[Fact]
		public void SearchListsTheServersOfTheMasterFromSettingsAndStopCancels()
		{
			using (StandIn hq = new StandIn("cod2-hq.json"))
			using (StandIn dm = new StandIn("cod2-dm.json"))
			using (StandIn master = new StandIn(hq, dm))
			{
				Ui.Run(main =>
				{
					FormQuery browser = Search(main, "mnQueryCod2", 2);
					// Ui.Texts drops the first column, so each row text starts at the server name.
					Assert.Contains("Desert HQ|mp_toujane|3/20|hq|0|1|", string.Join("\n", Ui.Texts(Rows(browser).Items)));
					Assert.Contains("Night Deathmatch|mp_dawnville|0/8|dm|1|1|", string.Join("\n", Ui.Texts(Rows(browser).Items)));
					// SubItems[8] holds the queried address.
					Assert.Contains(hq.Address, Ui.Texts(Rows(browser).Items.Cast<ListViewItem>().Select(row => row.SubItems[8].Text)));
					// A reply raised straight into the handler, with a key containing a space and
					// a value with parentheses, must still make a row.
					CODDataEventArgs reply = new CODDataEventArgs();
					reply.mData = "infoResponse\n\\sv_hostname\\Spaced\\mapname\\mp_x\\Mod Name\\x (1)";
					reply.mAddress = "127.0.0.1:1";
					Ui.Raise(browser, "CODDataRecQuery", null, reply);
					Assert.Contains(Ui.Texts(Rows(browser).Items), row => row.StartsWith("Spaced|mp_x|"));

					Ui.Click(browser, "btnQuery");
					Assert.Equal("Search", Ui.Get<Button>(browser, "btnQuery").Text);
				}, Settings(master, "COD2"));
			}
		}

		[Fact]
		public void RefreshFilterSortAndTheListKeptBetweenWindows()
		{
			using (StandIn sd = new StandIn("cod1-sd.json"))
			using (StandIn tdm = new StandIn("cod1-tdm.json"))
			using (StandIn master = new StandIn(sd, tdm))
			{
				Ui.Run(main =>
				{
					// a truncated list: the error is shown, and the window starts empty
					File.WriteAllText("cfg/rconQueryServers.xml", "<root><server address=\"127.0.0.1:1\"");
					string error = null;
					// Armed before Search, since the error box opens during the click and blocks
					// until answered.
					Ui.Answer<Form>(box => { error = box.Text; box.DialogResult = DialogResult.OK; }, "MessageBoxForm");
					FormQuery browser = Search(main, "mnNewQuery", 2);
					Assert.Equal("Error Occured", error);
					// The wait cursor must be reset after the failed load.
					Assert.Equal(Cursors.Default, browser.Cursor);
					ComboBox filter = Ui.Get<ComboBox>(browser, "cmbFilter");
					filter.SelectedItem = "TDM";
					// The TDM filter leaves only the TDM server's row.
					Assert.Equal("Blue Harbor TDM", Rows(browser).Items.Cast<ListViewItem>().Single().SubItems[1].Text);
					filter.SelectedItem = "ALL";
					Ui.Raise(browser, "listQueried_ColumnClick", Rows(browser), new ColumnClickEventArgs(3));
					// After sorting by column 3, the player counts decide the order, and the full
					// server comes first.
					Assert.Equal("2/2", Rows(browser).Items[0].SubItems[3].Text);
					browser.Close();
					// Closing the browser saves its list, so the next window starts with it.
					Assert.Contains(sd.Address, File.ReadAllText("cfg/rconQueryServers.xml"));

					// Changes the map the stub reports, so only a real re-query shows mp_depot.
					sd.Edit("\"mapname\": \"mp_carentan\"", "\"mapname\": \"mp_depot\"");
					browser = Open(main, "mnNewQuery");
					// The reopened window shows the saved servers without a search.
					Assert.Equal(2, Rows(browser).Items.Count);
					Ui.Click(browser, "btnSrvRefresh");
					Ui.WaitFor(() => Ui.Texts(Rows(browser).Items).Any(row => row.StartsWith("Red Barracks SD|mp_depot|")), "the refreshed map");
					browser.Close();

					// sorting by a column that many rows leave empty
					File.WriteAllText("cfg/rconQueryServers.xml", "<root>" + string.Concat(Enumerable.Range(1, 20).Select(n => "<server address=\"127.0.0.1:" + n + "\" />")) + "</root>");
					browser = Open(main, "mnNewQuery");
					Ui.Raise(browser, "listQueried_ColumnClick", Rows(browser), new ColumnClickEventArgs(4));
					// Sorting on the empty column must neither throw nor drop rows.
					Assert.Equal(20, Rows(browser).Items.Count);
				}, Settings(master, "COD"));
			}
		}

		[Fact]
		public void SelectedRowListsItsPlayers()
		{
			using (StandIn tdm = new StandIn("cod1-tdm.json"))
			using (StandIn master = new StandIn(tdm))
			{
				Ui.Run(main =>
				{
					FormQuery browser = Search(main, "mnNewQuery", 1);
					ListView players = Ui.Get<ListView>(browser, "listInfo");
					Rows(browser).Items[0].Selected = true;
					// Selecting a row queries that server and fills listInfo with its two players.
					Ui.WaitFor(() => players.Items.Count == 2, "the players");
					Assert.Equal("Players:2/2", players.Columns[1].Text);
					Assert.Contains("Tank Driver|2|210", Ui.Texts(players.Items));
					Assert.Equal(System.Drawing.Color.Red, players.BackColor);
				}, Settings(master, "COD"));
			}
		}

		[Fact]
		public void ContextMenuAddsToFavoritesShowsStatusAndPlays()
		{
			// The fake CoDMP script records its working folder and arguments in started.txt.
			string game = Ui.GameFolder();

			using (StandIn sd = new StandIn("cod1-sd.json"))
			using (StandIn master = new StandIn(sd))
			{
				Ui.Run(main =>
				{
					FormQuery browser = Search(main, "mnNewQuery", 1);
					Rows(browser).Items[0].Selected = true;

					string offered = null;
					// The dialog comes prefilled with the selected server's IP and port, which are
					// joined here to compare with its address.
					Ui.Answer<AddFavorite>(dialog => { offered = dialog.txtIP.Text + ":" + dialog.txtPort.Text; dialog.DialogResult = DialogResult.OK; });
					Ui.Click(browser, "mnAddToList");
					Assert.Equal(sd.Address, offered);
					TreeView tree = Ui.Get<TreeView>(main, "treeView1");
					// The favorite is named after the server's host name, not its address.
					Ui.WaitFor(() => Ui.Texts(tree.Nodes).Contains("Red Barracks SD"), "the added server by its name");
					Assert.Null(tree.SelectedNode);

					Ui.Click(browser, "mnGetStatus");
					// The status is written to one logs/srv*.txt file.
					Ui.WaitFor(() => Directory.GetFiles("logs", "srv*.txt").Length == 1, "the status in WordPad");
					string status = File.ReadAllText(Directory.GetFiles("logs", "srv*.txt")[0]);
					Assert.Contains("[AB]Sarge\t\t\t\t12\t\t48", status);
					Assert.Contains("g_gametype\t\t\t\t\tsd", status);

					Ui.Click(browser, "mnPlay");
					Ui.WaitFor(() => File.Exists(Path.Combine(game, "started.txt")), "the game");
				}, Settings(master, "COD", game + "\\CoDMP"));
				Assert.Equal("+name Tester +password pw +connect " + sd.Address, File.ReadAllLines(Path.Combine(game, "started.txt"))[1]);
			}
		}
	
		[Fact]
		public void MatchModeSplitsTeamsByClanTagAndCountsTheirScores()
		{
			using (StandIn server = new StandIn("cod1-sd.json"))
			{
				// Makes control access from another thread throw, so the match window's updates
				// are checked for that.
				Control.CheckForIllegalCrossThreadCalls = true;	// as Windows does
				Ui.Run(main =>
				{
					TreeView tree = Ui.Get<TreeView>(main, "treeView1");
					Ui.Answer<AddFavorite>(dialog => { dialog.txtIP.Text = "127.0.0.1"; dialog.txtPort.Text = Convert.ToString(server.Port); dialog.DialogResult = DialogResult.OK; });
					Ui.Click(main, "mnNewFavorite");
					// Match mode works on the selected favorite, so it is selected first.
					tree.SelectedNode = tree.Nodes[0];
					Ui.Click(main, "mnMatchMode");

					FormMatchMode match = main.MdiChildren.OfType<FormMatchMode>().Single();
					Ui.Get<Timer>(match, "timer1").Interval = 50;
					Ui.Get<TextBox>(match, "txtClan1").Text = "[AB]";
					Ui.Click(match, "btnSetClan1");
					Ui.Get<TextBox>(match, "txtClan2").Text = "{CD}";
					Ui.Click(match, "btnSetClan2");

					ListView live = Ui.Get<ListView>(match, "lstLive");
					Ui.WaitFor(() => live.Items.Count == 2 && Ui.Get<ListView>(match, "lstInfo").Items.Count == 2, "the first score and the map");
					Assert.Equal(new[] { "[AB]Sarge|12|48", "[AB]Private Ryan|7|95" }, Ui.Texts(Ui.Get<ListView>(match, "lstTeam1").Items));
					Assert.Equal(new[] { "{CD}Hans|9|61", "{CD}Fritz|3|120" }, Ui.Texts(Ui.Get<ListView>(match, "lstTeam2").Items));
					Assert.Equal(new[] { "mapname|mp_carentan", "g_gametype|sd" }, Ui.Texts(Ui.Get<ListView>(match, "lstInfo").Items));
					// Team 1 kills 12+7 give +19 and team 2 kills 9+3 give +12.
					Assert.Equal(".0.|+19|+12", Ui.Texts(live.Items)[1]);

					// Hans goes from 9 to 14, so team 2 gains +5 and reaches 17 while team 1 stays
					// at 19.
					server.Edit("\"score\": 9,", "\"score\": 14,");
					// A longer limit lets the match window notice the change.
					Ui.WaitFor(() => live.Items.Count == 3, "the score change", 15000);
					Assert.Equal(".1.|+0|+5", Ui.Texts(live.Items)[2]);
					Assert.Equal("19", Ui.Get<Label>(match, "lblTotalKills1").Text);
					Assert.Equal("17", Ui.Get<Label>(match, "lblTotalKills2").Text);

					Ui.Click(match, "btnResetTeams");
					Assert.Equal("0", Ui.Get<Label>(match, "lblTotalKills2").Text);
					Ui.Click(match, "btnResetScore");
					Assert.Empty(live.Items);

					// the server goes down and comes back: the match keeps listening, and one opened meanwhile waits for it
					server.Dispose();
					Ui.Click(main, "mnMatchMode");
					FormMatchMode later = main.MdiChildren.OfType<FormMatchMode>().Last();
					Ui.Get<Timer>(later, "timer1").Interval = 50;
					// Waits until the new window's mMod field passes 5 while nothing answers.
					Ui.WaitFor(() => Ui.Get<int>(later, "mMod") > 5, "asking the stopped server");
					server.Edit("mp_carentan", "mp_depot");
					server.Restart();
					// After the restart, both the old and the new window must show the changed
					// map.
					Ui.WaitFor(() => new[] { match, later }.All(form => Ui.Texts(Ui.Get<ListView>(form, "lstInfo").Items).Contains("mapname|mp_depot")), "the server back");
				});
				Control.CheckForIllegalCrossThreadCalls = false;
			}
		}
	}
}
