using System;
using System.Linq;
using System.Threading;
using Xunit;

namespace SyreZo.Tests
{
	public class ListenerTests
	{
		[Fact]
		public void ReplyReachesTheFormsThread()
		{
			using (StandIn server = new StandIn("cod1-sd.json"))
			{
				Ui.Run(main =>
				{
					RconListner listner = new RconListner();
					CODDataEventArgs got = null;
					int thread = 0;
					listner.OnCODDataRecieved += (s, e) => { got = (CODDataEventArgs)e; thread = Thread.CurrentThread.ManagedThreadId; };
					string ip = "127.0.0.1", port = Convert.ToString(server.Port);
					Assert.True(listner.Create(ref ip, ref port) > 0);
					listner.Send("getinfo");
					Ui.WaitFor(() => got != null, "reply");
					Assert.Equal(Thread.CurrentThread.ManagedThreadId, thread);
					Assert.StartsWith("infoResponse\n\\protocol\\6", got.mData);
					Assert.Equal(server.Address, got.mAddress);
					listner.Close();
				});
			}
		}
	
		[Fact]
		public void BinModeHandsTheMasterListOnAsBytes()
		{
			using (StandIn server = new StandIn("cod2-dm.json"))
			using (StandIn master = new StandIn(server))
			{
				Ui.Run(main =>
				{
					RconListner listner = new RconListner();
					listner.mBinMode = 1;
					CODBinDataEventArgs got = null;
					listner.OnCODBinDataRecieved += (s, e) => got = (CODBinDataEventArgs)e;
					string ip = "localhost", port = Convert.ToString(master.Port);
					Assert.True(listner.Create(ref ip, ref port) > 0);
					Assert.True(listner.IsActive());
					listner.Send("getservers 115 full empty");
					Ui.WaitFor(() => got != null, "the list");

					Assert.Equal("getserversResponse\n\0\\", System.Text.Encoding.ASCII.GetString(got.mData, 0, 21));
					Assert.Equal(new byte[] { 127, 0, 0, 1, (byte)(server.Port >> 8), (byte)server.Port }, got.mData.Skip(21).Take(6).ToArray());
					listner.Cancel();
					Assert.False(listner.IsActive());
					listner.Close();
				});
			}
		}
	}
}
