using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SyreZo.Tests
{
	// runs forms as the program does: on one thread with the Windows Forms context, in a fresh working folder
	public static class Ui
	{
		/// <summary>
		/// looks upward from the test output folder for a "stubs" folder, and puts it first on PATH
		/// so its programs are found before real ones
		/// </summary>
		public static readonly string Stubs = FindStubs();

		static string FindStubs()
		{
			string dir = AppDomain.CurrentDomain.BaseDirectory;
			while (!Directory.Exists(Path.Combine(dir, "stubs")))
				dir = Path.GetDirectoryName(dir);
			string stubs = Path.Combine(dir, "stubs");
			// ":" is the Unix PATH separator
			Environment.SetEnvironmentVariable("PATH", stubs + ":" + Environment.GetEnvironmentVariable("PATH"));
			return stubs;
		}

		// Mono's Windows Forms keep per-thread state, so every test runs on this one thread
		static readonly BlockingCollection<Action> Work = StartThread();

		static BlockingCollection<Action> StartThread()
		{
			BlockingCollection<Action> work = new BlockingCollection<Action>();
			Thread thread = new Thread(() =>
			{
				// Run calls SynchronizationContext.Current before Application.Run installs a
				// context, so this thread needs one from the start
				SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
				// exceptions in event handlers then leave Application.Run and reach Run's catch,
				// instead of opening an error dialog
				Application.SetUnhandledExceptionMode(UnhandledExceptionMode.ThrowException);
				foreach (Action action in work.GetConsumingEnumerable())
					action();
			});
			thread.IsBackground = true;
			thread.SetApartmentState(ApartmentState.STA);
			thread.Start();
			return work;
		}

		// runs Form1 as Main does, with Application.Run, and the body inside its message loop; closes it after.
		// starting runs on the forms' thread before Form1 is made
		public static void Run(Action<Form1> body, string config = null, Action starting = null)
		{
			string folder = Path.Combine(Path.GetTempPath(), "codHQ-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "codHQ.ico"), Path.Combine(folder, "codHQ.ico"));
			Environment.CurrentDirectory = folder;
			if (config != null)
			{
				Directory.CreateDirectory("cfg");
				File.WriteAllText("cfg/rconCfg.xml", config);
			}

			Exception failure = null;
			ManualResetEvent done = new ManualResetEvent(false);
			Work.Add(() =>
			{
				try
				{
					if (starting != null)
						starting();
					Form1 main = new Form1();
					// posted so the body runs only once Application.Run pumps messages for the
					// form
					SynchronizationContext.Current.Post(state =>
					{
						try { body(main); }
						catch (Exception ex) { failure = ex; }
						if (!main.IsDisposed)
							main.Close();
					}, null);
					Application.Run(main);
				}
				catch (Exception ex) { failure = failure ?? ex; }
				done.Set();
			});
			// the test's own thread blocks here until the form's message loop has ended
			done.WaitOne();
			if (failure != null)
				throw new Exception(failure.Message, failure);
		}

		// pumps the message loop until the condition holds
		public static void WaitFor(Func<bool> condition, string what, int ms = 8000)
		{
			Stopwatch watch = Stopwatch.StartNew();
			while (!condition())
			{
				if (watch.ElapsedMilliseconds > ms)
					throw new TimeoutException("waited for " + what);
				// the caller is on the forms' thread, so handlers and timers run only while this
				// pumps
				Application.DoEvents();
				Thread.Sleep(20);
			}
		}

		public static T Get<T>(object owner, string field)
		{
			return (T)owner.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);
		}

		// clicks a menu item, button or radio button of a form
		public static void Click(object owner, string field)
		{
			object control = Get<object>(owner, field);
			control.GetType().GetMethod("PerformClick", Type.EmptyTypes).Invoke(control, null);
		}

		// calls a form's event handler, as its control would
		public static void Raise(object owner, string handler, object sender, EventArgs e)
		{
			owner.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(owner, new object[] { sender, e });
		}

		// answers the next dialog of type T (and of the class named type, when one is given), from inside its modal loop
		public static void Answer<T>(Action<T> answer, string type = null) where T : Form
		{
			// a forms timer still ticks inside a modal dialog's loop, so call this before the step
			// that opens the dialog; only the first matching form is answered
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
			timer.Interval = 50;
			timer.Tick += (s, e) =>
			{
				foreach (Form open in Application.OpenForms)
				{
					if (open is T && open.Visible && (type == null || open.GetType().Name == type))
					{
						timer.Stop();
						answer((T)open);
						return;
					}
				}
			};
			timer.Start();
		}

		// the texts of tree nodes, of list items (their columns joined by |) or of list box entries
		public static List<string> Texts(IEnumerable items)
		{
			List<string> texts = new List<string>();
			foreach (object item in items)
			{
				if (item is TreeNode)
					texts.Add(((TreeNode)item).Text);
				else if (item is ListViewItem)
				{
					List<string> columns = new List<string>();
					foreach (ListViewItem.ListViewSubItem column in ((ListViewItem)item).SubItems)
						columns.Add(column.Text);
					// drops SubItems[0], the item's own text; every item has it, so the range is
					// never negative
					texts.Add(string.Join("|", columns.GetRange(1, columns.Count - 1)));
				}
				else
					texts.Add(Convert.ToString(item));
			}
			return texts;
		}

		// a game folder whose CoDMP writes its working folder and arguments to started.txt
		public static string GameFolder()
		{
			string game = Path.Combine(Path.GetTempPath(), "codHQ-game-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(game);
			// writes to a temporary file and renames it, so a test waiting for started.txt never
			// reads it half written
			File.WriteAllText(Path.Combine(game, "CoDMP"), "#!/bin/sh\necho \"$(pwd)\n$*\" > started.tmp\nmv started.tmp started.txt\n");
			Process.Start("chmod", "+x " + Path.Combine(game, "CoDMP")).WaitForExit();
			return game;
		}

		public static int FreePort()
		{
			UdpClient probe = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
			int port = ((IPEndPoint)probe.Client.LocalEndPoint).Port;
			probe.Close();
			return port;
		}
	}

	// a stand-in game or master server of stubs/codserver.py, on 127.0.0.1
	public class StandIn : IDisposable
	{
		public readonly int Port = Ui.FreePort();
		public readonly string StateFile;
		public string Address { get { return "127.0.0.1:" + Port; } }
		private Process mProcess;

		public StandIn(string state)
		{
			StateFile = Path.Combine(Path.GetTempPath(), "codHQ-" + Port + "-" + state);
			File.Copy(Path.Combine(Ui.Stubs, state), StateFile, true);
			Start("server " + Port + " " + StateFile);
		}

		public StandIn(params StandIn[] servers)
		{
			string list = "";
			foreach (StandIn server in servers)
				list += " " + server.Address;
			Start("master " + Port + list);
		}

		private void Start(string arguments)
		{
			ProcessStartInfo info = new ProcessStartInfo("python3", Path.Combine(Ui.Stubs, "codserver.py") + " " + arguments);
			info.UseShellExecute = false;
			mProcess = Process.Start(info);
			// gives the script time to bind its port before a test talks to it
			Thread.Sleep(400);
		}

		// starts the server again on its port, after Dispose stopped it
		public void Restart()
		{
			// same port and state file as before, so earlier edits still apply
			Start("server " + Port + " " + StateFile);
		}

		public string State { get { return File.ReadAllText(StateFile); } }

		public void Edit(string from, string to)
		{
			File.WriteAllText(StateFile, State.Replace(from, to));
		}

		public void Dispose()
		{
			if (!mProcess.HasExited)
				mProcess.Kill();
			// waits until the process is gone, so Restart can bind the port again
			mProcess.WaitForExit();
		}
	}
}
