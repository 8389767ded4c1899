using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SyreZo
{
	public delegate void DelegateRefreshTree();

	/// <summary>
	/// a reply of a server as text
	/// </summary>
	public class CODDataEventArgs : EventArgs
	{
		public string mData;
		public string mAddress;	// "ip:port" the reply came from
	}

	/// <summary>
	/// a reply of a server as bytes (master server lists)
	/// </summary>
	public class CODBinDataEventArgs : EventArgs
	{
		public byte[] mData;
		public string mAddress;
	}

	/// <summary>
	/// talks UDP to one server at a time: sends commands with the 0xFF header,
	/// hands each reply, header off, to the thread that pointed it at the server
	/// </summary>
	public class RconListner
	{
		public delegate void CODDataRecieved(object sender, EventArgs e);
		public delegate void CODBinDataRecieved(object sender, EventArgs e);

		public event CODDataRecieved OnCODDataRecieved;
		public event CODBinDataRecieved OnCODBinDataRecieved;

		public string mCurrentAddress = "";
		public int mBinMode = 0;	// 1: replies go to OnCODBinDataRecieved as bytes

		private UdpClient mUdpClient;
		private IPEndPoint mServer;
		private Thread mUdpThread;
		private bool mActive;
		private SynchronizationContext mContext;

		// points the listener at a server; > 0 when it worked
		public int Create(ref string ip, ref string port)
		{
			try
			{
				IPAddress address;
				if (!IPAddress.TryParse(ip, out address))
				{
					address = Array.Find(Dns.GetHostAddresses(ip), a => a.AddressFamily == AddressFamily.InterNetwork);
				}
				mServer = new IPEndPoint(address, Convert.ToInt32(port));

				if (mUdpClient == null)
				{
					mUdpClient = new UdpClient(0);
					mUdpThread = new Thread(new ThreadStart(this.UdpListenerFunction));
					mUdpThread.IsBackground = true;
					mUdpThread.Start();
				}
			}
			catch (Exception)
			{
				return 0;
			}

			mContext = SynchronizationContext.Current;
			mCurrentAddress = ip + ":" + port;
			mActive = true;
			return 1;
		}

		public void Send(string data)
		{
			if (mUdpClient == null || mServer == null)
				return;

			byte[] text = Encoding.ASCII.GetBytes(data);
			byte[] packet = new byte[text.Length + 4];
			packet[0] = packet[1] = packet[2] = packet[3] = 0xFF;
			text.CopyTo(packet, 4);
			try
			{
				mUdpClient.Send(packet, packet.Length, mServer);
			}
			catch (SocketException)
			{
			}
		}

		public bool IsActive()
		{
			return mActive;
		}

		// stop listening
		public void Cancel()
		{
			mActive = false;
		}

		// stop listening and free the socket
		public void Close()
		{
			mActive = false;
			if (mUdpClient != null)
			{
				mUdpClient.Close();
				mUdpClient = null;
			}
		}

		private void UdpListenerFunction()
		{
			UdpClient client = mUdpClient;
			IPEndPoint ep = null;
			try
			{
				while (true)
				{
					byte[] dataReceived;
					try
					{
						dataReceived = client.Receive(ref ep);
					}
					catch (SocketException)
					{
						// a reset for a command sent to a closed port: keep listening; a closed socket ends the loop
						continue;
					}
					if (!mActive || dataReceived.Length < 4)
						continue;

					byte[] data = new byte[dataReceived.Length - 4];
					Array.Copy(dataReceived, 4, data, 0, data.Length);
					string address = ep.Address.ToString() + ":" + ep.Port;

					EventArgs e;
					if (mBinMode == 1)
					{
						CODBinDataEventArgs binArgs = new CODBinDataEventArgs();
						binArgs.mData = data;
						binArgs.mAddress = address;
						e = binArgs;
					}
					else
					{
						CODDataEventArgs textArgs = new CODDataEventArgs();
						textArgs.mData = Encoding.ASCII.GetString(data);
						textArgs.mAddress = address;
						e = textArgs;
					}

					if (mContext == null)
						Deliver(e);
					else
						mContext.Post(new SendOrPostCallback(Deliver), e);
				}
			}
			catch (SocketException)
			{
			}
			catch (ObjectDisposedException)
			{
			}
		}

		private void Deliver(object e)
		{
			if (e is CODBinDataEventArgs)
			{
				if (OnCODBinDataRecieved != null)
					OnCODBinDataRecieved(this, (EventArgs)e);
			}
			else if (OnCODDataRecieved != null)
			{
				OnCODDataRecieved(this, (EventArgs)e);
			}
		}
	}
}
