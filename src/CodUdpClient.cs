using System;
using System.Net;
using System.Net.Sockets;

namespace SyreZo
{
	/// <summary>
	/// a UdpClient for connectionless commands: the 0xFF header goes on when sending and comes off when receiving
	/// </summary>
	public class CodUdpClient : UdpClient
	{
		public new int Send(byte[] dgram, int bytes)
		{
			byte[] packet = new byte[bytes + 4];
			packet[0] = packet[1] = packet[2] = packet[3] = 0xFF;
			Array.Copy(dgram, 0, packet, 4, bytes);
			return base.Send(packet, packet.Length);
		}

		public new byte[] Receive(ref IPEndPoint remoteEP)
		{
			byte[] data = base.Receive(ref remoteEP);
			if (data.Length < 4)
				return new byte[0];

			byte[] text = new byte[data.Length - 4];
			Array.Copy(data, 4, text, 0, text.Length);
			return text;
		}
	}
}
