using System;
using System.Collections;
using System.Text.RegularExpressions;

namespace SyreZo
{
	/// <summary>
	/// reads the replies of a Call of Duty server (Quake 3 connectionless packets, the 0xFF header already off)
	/// </summary>
	public class CoDDataParser
	{
		public enum CodCommands
		{
			COD_INFO,		// infoResponse of getinfo
			COD_INFOSTATUS,	// statusResponse of getstatus
			COD_CVAR,		// "name" is:"value^7" default:"value^7"
			COD_MAPS,		// dir maps/mp bsp (d3dbsp for COD2)
			COD_CFG,		// dir / .cfg
			COD_STATUS,		// rcon status
			COD_USERINFO,	// rcon dumpUser
			COD_PBPLIST,	// pb_sv_plist
			COD_OTHER		// any other reply
		}

		// rcon replies start with a print line
		public static void RemovePrint(ref string data)
		{
			if (data.StartsWith("print\n"))
				data = data.Substring(6);
		}

		// tells the kind of a reply; a status reply loses its word, a directory listing its two header lines
		public static CodCommands GetCommand(ref string data)
		{
			if (data.StartsWith("infoResponse"))
				return CodCommands.COD_INFO;

			if (data.StartsWith("statusResponse"))
			{
				data = data.Substring(14);
				return CodCommands.COD_INFOSTATUS;
			}

			if (data.StartsWith("map:"))
				return CodCommands.COD_STATUS;

			if (data.StartsWith("userinfo"))
				return CodCommands.COD_USERINFO;

			if (data.IndexOf("Player List:") >= 0)
				return CodCommands.COD_PBPLIST;

			if (data.StartsWith("\"") && data.IndexOf("\" is:\"") > 0)
				return CodCommands.COD_CVAR;

			if (data.StartsWith("Directory of "))
			{
				int index = 0;
				FindFeeds(ref data, ref index);
				string header = data.Substring(0, index);
				data = data.Substring(index);
				FindFeeds(ref data, ref index);
				data = data.Substring(index);

				if (header.IndexOf("bsp") >= 0)
					return CodCommands.COD_MAPS;
				if (header.IndexOf(".cfg") >= 0)
					return CodCommands.COD_CFG;
			}

			return CodCommands.COD_OTHER;
		}

		// index = the number of line feeds the data starts with
		public static void SkipFeeds(ref string data, ref int index)
		{
			index = 0;
			while (index < data.Length && data[index] == '\n')
				index++;
		}

		// index = the position past the first line feed (0 when there is none)
		public static void FindFeeds(ref string data, ref int index)
		{
			index = data.IndexOf('\n') + 1;
		}

		// \key\value\key\value...
		public static void ParseInfo(ref string data, ref CoDServerData serverData)
		{
			string line = data.Split('\n')[0];
			string[] tokens = line.Split('\\');
			for (int i = 1; i + 1 < tokens.Length; i += 2)
			{
				serverData.mVariables[tokens[i]] = tokens[i + 1];
			}
		}

		// the info line, then one line a player: score ping "name"
		public static void ParseInfoStatus(ref string data, ref CoDServerData serverData)
		{
			string[] lines = data.Split('\n');
			ParseInfo(ref lines[0], ref serverData);

			for (int i = 1; i < lines.Length; i++)
			{
				string line = lines[i];
				int quote = line.IndexOf('"');
				int lastQuote = line.LastIndexOf('"');
				if (lastQuote <= quote)
					continue;

				string[] numbers = line.Substring(0, quote).Split(new char[]{' '}, StringSplitOptions.RemoveEmptyEntries);
				if (numbers.Length < 2)
					continue;

				CoDServerPlayer player = new CoDServerPlayer();
				player.mScore = Convert.ToInt32(numbers[0]);
				player.mPing = Convert.ToInt32(numbers[1]);
				player.mName = line.Substring(quote + 1, lastQuote - quote - 1);
				serverData.mPlayers.Add(player);
			}
		}

		// strips the ^N colour codes
		public static string RemoveColors(string text)
		{
			return Regex.Replace(text, "\\^[0-9]", "");
		}

		public static string RemoveColors(ref string text)
		{
			return RemoveColors(text);
		}

		// holds the parts of a reply that comes in several datagrams: returns true while it is not whole
		public static bool BufferData(ref string data, ref string buffer)
		{
			if (data.StartsWith("infoResponse") || data.StartsWith("statusResponse"))
				return false;

			buffer = buffer + data;

			// a text reply ends with a line feed, a PunkBuster player list with its end line
			if (!buffer.EndsWith("\n"))
				return true;
			if (buffer.IndexOf("Player List:") >= 0 && buffer.IndexOf("End of Player List") < 0)
				return true;

			data = buffer;
			buffer = "";
			return false;
		}

		// "name" is:"value^7" default:"value^7"
		public static void ParseCVAR(ref string data, ref string name, ref string value, ref string defaultValue)
		{
			int nameEnd = data.IndexOf("\" is:\"");
			name = data.Substring(1, nameEnd - 1);

			int valueStart = nameEnd + 6;
			int valueEnd = data.IndexOf("\" default:\"", valueStart);
			int lastQuote = data.LastIndexOf('"');
			if (valueEnd < 0)
			{
				value = data.Substring(valueStart, lastQuote - valueStart);
				return;
			}

			value = data.Substring(valueStart, valueEnd - valueStart);
			int defaultStart = valueEnd + 11;
			defaultValue = data.Substring(defaultStart, lastQuote - defaultStart);
		}

		// adds to the list each text between strStart and strEnd, at most iMaxCount of them (-1: all);
		// with iNeedStart 0 the data may start with the first text, without strStart before it
		public static void ParseString(ref string data, ref ArrayList list, int iMaxCount, string strStart, string strEnd, int iNeedStart)
		{
			int position = 0;
			bool first = true;
			while (iMaxCount < 0 || list.Count < iMaxCount)
			{
				if (!first || iNeedStart != 0)
				{
					int start = data.IndexOf(strStart, position);
					if (start < 0)
						return;
					position = start + strStart.Length;
				}
				first = false;

				int end = data.IndexOf(strEnd, position);
				if (end < 0)
					return;
				list.Add(data.Substring(position, end - position));
				position = end + strEnd.Length;
			}
		}

		// adds to the list each text the separator splits, empty ones left out
		public static void ParseString(ref string data, ref ArrayList list, string strSeparator)
		{
			list.AddRange(data.Split(new string[]{strSeparator}, StringSplitOptions.RemoveEmptyEntries));
		}

		// PunkBuster Server: 1  <guid>(-) <address> OK   1 5.0 0 (W) "name" gives that player slot 1
		public static void ParsePBPlist(ref string data, ref CoDServerData serverData)
		{
			string[] lines = data.Split('\n');
			for (int i = 0; i < lines.Length; i++)
			{
				string line = lines[i].Replace("PunkBuster Server:", "").Trim();
				int space = line.IndexOf(' ');
				int quote = line.IndexOf('"');
				int lastQuote = line.LastIndexOf('"');
				int slot;
				if (space < 0 || lastQuote <= quote || !Int32.TryParse(line.Substring(0, space), out slot))
					continue;

				string name = RemoveColors(line.Substring(quote + 1, lastQuote - quote - 1));
				for (int p = 0; p < serverData.mPlayers.Count; p++)
				{
					CoDServerPlayer player = (CoDServerPlayer)serverData.mPlayers[p];
					if (RemoveColors(player.mName) == name)
						player.mSlot = slot;
				}
			}
		}
	}
}
