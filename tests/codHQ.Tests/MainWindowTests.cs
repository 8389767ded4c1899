using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace SyreZo.Tests
{
	// jobs 1-7: the main window
	public class MainWindowTests
	{
		static TreeNode FindServer(Form1 main, string text)
		{
			foreach (TreeNode node in Ui.Get<TreeView>(main, "treeView1").Nodes)
				if (node.Text == text)
					return node;
			return null;
		}

		// New Favorite through its dialog, then the server's name once its info reply is in
		static TreeNode AddFavorite(Form1 main, StandIn server, string name)
		{
			Ui.Answer<AddFavorite>(dialog =>
			{
				dialog.txtIP.Text = "127.0.0.1";
				dialog.txtPort.Text = Convert.ToString(server.Port);
				dialog.DialogResult = DialogResult.OK;
			});
			Ui.Click(main, "mnNewFavorite");
			Ui.WaitFor(() => FindServer(main, name) != null, name);
			return FindServer(main, name);
		}

		[Fact]
		public void StartLoadsFavoritesAndExitSavesThem()
		{
			Ui.Run(main =>
			{
				Assert.NotNull(FindServer(main, "Saved"));

				Ui.Click(main, "menuItem3");
				Assert.Contains("address=\"127.0.0.1:1\"", File.ReadAllText("cfg/rconCfg.xml"));
			}, "<root><server address=\"127.0.0.1:1\" sv_hostname=\"^1Saved\" /></root>");

			// a truncated file: the error is shown, the window starts empty, and the file is kept as the backup
			string error = null;
			Ui.Run(main =>
			{
				Assert.Empty(Ui.Get<TreeView>(main, "treeView1").Nodes);
				Ui.Click(main, "menuItem3");
				Assert.Equal("<root><server address=\"127.0.0.1:1\"", File.ReadAllText("rconCfg.bak.xml"));
			}, "<root><server address=\"127.0.0.1:1\"", () => Ui.Answer<Form>(box => { error = box.Text; box.DialogResult = DialogResult.OK; }, "MessageBoxForm"));
			Assert.Equal("Error Occured", error);
		}

		[Fact]
		public void NewFavoriteShowsTheServerByNameWithItsVariables()
		{
			using (StandIn server = new StandIn("cod1-sd.json"))
			{
				Ui.Run(main =>
				{
					TreeNode node = AddFavorite(main, server, "Red Barracks SD");
					Assert.Contains("g_gametype | sd", Ui.Texts(node.Nodes));
					Assert.Contains("address | " + server.Address, Ui.Texts(node.Nodes));
				});
			}
		}
	
		[Fact]
		public void SelectedFavoriteListsItsPlayers()
		{
			using (StandIn server = new StandIn("cod1-sd.json"))
			{
				Ui.Run(main =>
				{
					Ui.Get<TreeView>(main, "treeView1").SelectedNode = AddFavorite(main, server, "Red Barracks SD");
					Ui.Click(main, "mnRefreshServer");

					ListView players = Ui.Get<ListView>(main, "listView1");
					Ui.WaitFor(() => players.Items.Count == 4, "players");
					Assert.Equal("Players:4/16", players.Columns[1].Text);
					Assert.Contains("[AB]Private Ryan|7|95", Ui.Texts(players.Items));
					Assert.Equal(System.Drawing.Color.LimeGreen, players.BackColor);
				});
			}
		}

		[Fact]
		public void FilterTabsAndFavoriteCommands()
		{
			using (StandIn sd = new StandIn("cod1-sd.json"))
			using (StandIn tdm = new StandIn("cod1-tdm.json"))
			{
				Ui.Run(main =>
				{
					TreeView tree = Ui.Get<TreeView>(main, "treeView1");
					TabControl tabs = Ui.Get<TabControl>(main, "tabFilter");
					AddFavorite(main, sd, "Red Barracks SD");
					AddFavorite(main, tdm, "Blue Harbor TDM");

					tabs.SelectedIndex = 2;
					Assert.Equal(new[] { "Blue Harbor TDM" }, Ui.Texts(tree.Nodes));
					tabs.SelectedIndex = 4;
					Assert.Empty(tree.Nodes);

					tabs.SelectedIndex = 0;
					Ui.Click(main, "mnDeleteServer");	// nothing selected: nothing happens
					Assert.Equal(2, tree.Nodes.Count);
					tree.SelectedNode = tree.Nodes[0].Nodes[0];	// a variable, not a server: nothing happens
					Ui.Click(main, "mnAddToFavorite");
					Ui.Click(main, "mnRemFromFav");
					Ui.Click(main, "mnDeleteServer");
					Assert.Equal(2, tree.Nodes.Count);
					tree.SelectedNode = FindServer(main, "Red Barracks SD");
					Ui.Click(main, "mnAddToFavorite");
					tabs.SelectedIndex = 5;
					Assert.Equal(new[] { "Red Barracks SD" }, Ui.Texts(tree.Nodes));

					tree.SelectedNode = tree.Nodes[0];
					Ui.Click(main, "mnRemFromFav");
					Assert.Empty(tree.Nodes);

					tabs.SelectedIndex = 0;
					tree.SelectedNode = FindServer(main, "Blue Harbor TDM");
					Ui.Click(main, "mnDeleteServer");
					Assert.Equal(new[] { "Red Barracks SD" }, Ui.Texts(tree.Nodes));
				});
			}
		}

		[Fact]
		public void SettingsShowWhatWasSavedForEachGame()
		{
			Ui.Run(main =>
			{
				Ui.Answer<PlayerSettings>(dialog =>
				{
					dialog.txtCODPath.Text = "C:\\Games\\CoD2MP_s.exe";
					dialog.txtName.Text = "Tester";
					dialog.txtPassword.Text = "p\u00e4ss";
					dialog.txtMaster.Text = "127.0.0.1:20710";
					dialog.DialogResult = DialogResult.OK;
				});
				Ui.Click(main, "mnPlayerSettingsCOD2");

				string cod1Name = null, cod2Master = null;
				Ui.Answer<PlayerSettings>(dialog => { cod1Name = dialog.txtName.Text; dialog.DialogResult = DialogResult.Cancel; });
				Ui.Click(main, "mnPlayerSettings");
				Ui.Answer<PlayerSettings>(dialog => { cod2Master = dialog.txtMaster.Text; dialog.DialogResult = DialogResult.Cancel; });
				Ui.Click(main, "mnPlayerSettingsCOD2");

				Assert.Equal("", cod1Name);
				Assert.Equal("127.0.0.1:20710", cod2Master);
				Ui.Click(main, "menuItem3");
				Assert.Contains("p\u00e4ss", File.ReadAllText("cfg/rconCfg.xml"));
			});
		}

		[Fact]
		public void PlayOnServerStartsTheGameWithThePlayersSettings()
		{
			string game = Ui.GameFolder();

			using (StandIn server = new StandIn("cod1-sd.json"))
			{
				Ui.Run(main =>
				{
					Ui.Get<TreeView>(main, "treeView1").SelectedNode = AddFavorite(main, server, "Red Barracks SD");
					Ui.Answer<PlayerSettings>(dialog =>
					{
						dialog.txtCODPath.Text = game + "\\CoDMP";
						dialog.txtName.Text = "Tester";
						dialog.txtPassword.Text = "pw";
						dialog.DialogResult = DialogResult.OK;
					});
					Ui.Click(main, "mnPlayerSettings");

					Ui.Click(main, "menuItemPlay");
					Ui.WaitFor(() => File.Exists(Path.Combine(game, "started.txt")), "the game");
				});
				string[] started = File.ReadAllLines(Path.Combine(game, "started.txt"));
				Assert.Equal(game, started[0]);
				Assert.Equal("+name Tester +password pw +connect " + server.Address, started[1]);
			}
		}

		[Fact]
		public void AboutShowsNameAndVersion()
		{
			Ui.Run(main =>
			{
				string text = null;
				Ui.Answer<About>(dialog =>
				{
					text = string.Join(" ", Ui.Texts(dialog.Controls.Cast<Control>().Select(c => c.Text)));
					dialog.DialogResult = DialogResult.OK;
				});
				Ui.Click(main, "mnAbout");
				Assert.Contains("codHQ 0.1", text);
			});
		}
	}
}
