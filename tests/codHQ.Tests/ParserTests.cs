using System;
using System.Collections;
using Xunit;

namespace SyreZo.Tests
{
	// the rules of CoDDataParser that every job reads replies through
	public class ParserTests
	{
		static CoDDataParser.CodCommands Kind(string reply)
		{
			CoDDataParser.RemovePrint(ref reply);
			return CoDDataParser.GetCommand(ref reply);
		}

		[Fact]
		public void EachReplyKindGetsItsCommand()
		{
			Assert.Equal(CoDDataParser.CodCommands.COD_INFO, Kind("infoResponse\n\\sv_hostname\\x"));
			Assert.Equal(CoDDataParser.CodCommands.COD_INFOSTATUS, Kind("statusResponse\n\\sv_hostname\\x\n"));
			Assert.Equal(CoDDataParser.CodCommands.COD_CVAR, Kind("print\n\"g_gametype\" is:\"sd^7\" default:\"dm^7\"\n"));
			Assert.Equal(CoDDataParser.CodCommands.COD_MAPS, Kind("print\nDirectory of maps/mp bsp\n---------------\nmp_harbor.bsp\n"));
			Assert.Equal(CoDDataParser.CodCommands.COD_CFG, Kind("print\nDirectory of / .cfg\n---------------\nserver.cfg\n"));
			Assert.Equal(CoDDataParser.CodCommands.COD_STATUS, Kind("print\nmap: mp_harbor\nnum score ping name\n"));
			Assert.Equal(CoDDataParser.CodCommands.COD_USERINFO, Kind("print\nuserinfo\n--------\nname x\n"));
			Assert.Equal(CoDDataParser.CodCommands.COD_PBPLIST, Kind("print\nPunkBuster Server: Player List: [Slot #] [Name]\nPunkBuster Server: End of Player List (0 Players)\n"));
			Assert.Equal(CoDDataParser.CodCommands.COD_OTHER, Kind("print\nBad rconpassword.\n"));
		}

		[Fact]
		public void StatusGivesVariablesAndPlayersWithSpacesQuotesAndColours()
		{
			string reply = "statusResponse\n\\sv_hostname\\^1Red\\mapname\\mp_harbor\n-3 48 \"^1[AB]^7Private Ryan\"\n7 95 \"Rommel \"Fox\"\"\n";
			CoDDataParser.GetCommand(ref reply);
			int start = 0;
			CoDDataParser.SkipFeeds(ref reply, ref start);
			reply = reply.Substring(start);
			CoDServerData data = new CoDServerData();
			CoDDataParser.ParseInfoStatus(ref reply, ref data);

			Assert.Equal("mp_harbor", data.mVariables["mapname"]);
			Assert.Equal(2, data.mPlayers.Count);
			CoDServerPlayer first = (CoDServerPlayer)data.mPlayers[0];
			Assert.Equal("[AB]Private Ryan", CoDDataParser.RemoveColors(ref first.mName));
			Assert.Equal(-3, first.mScore);
			Assert.Equal(48, first.mPing);
			Assert.Equal("Rommel \"Fox\"", ((CoDServerPlayer)data.mPlayers[1]).mName);

			string empty = "\\sv_hostname\\Night\\sv_maxclients\\8\n";
			CoDServerData none = new CoDServerData();
			CoDDataParser.ParseInfoStatus(ref empty, ref none);
			Assert.Empty(none.mPlayers);
			Assert.Equal("8", none.mVariables["sv_maxclients"]);
		}

		[Fact]
		public void ReplySplitOverDatagramsIsHeldUntilWhole()
		{
			string buffer = null;
			string part = "Directory of maps/mp bsp\n-----";
			Assert.True(CoDDataParser.BufferData(ref part, ref buffer));
			part = "----------\nmp_harbor.bsp\n";
			Assert.False(CoDDataParser.BufferData(ref part, ref buffer));
			Assert.Equal("Directory of maps/mp bsp\n---------------\nmp_harbor.bsp\n", part);

			part = "PunkBuster Server: Player List: [Slot #]\n";
			Assert.True(CoDDataParser.BufferData(ref part, ref buffer));
			part = "PunkBuster Server: End of Player List (0 Players)\n";
			Assert.False(CoDDataParser.BufferData(ref part, ref buffer));
			Assert.StartsWith("PunkBuster Server: Player List", part);

			part = "";
			Assert.True(CoDDataParser.BufferData(ref part, ref buffer));
			part = "infoResponse\n\\a\\b";
			Assert.False(CoDDataParser.BufferData(ref part, ref buffer));
		}

		[Fact]
		public void MapCfgStatusCvarAndPBListParsing()
		{
			ArrayList maps = new ArrayList();
			string reply = "Directory of maps/mp d3dbsp\n---------------\nmp_toujane.d3dbsp\nmp_burgundy.d3dbsp\n";
			CoDDataParser.GetCommand(ref reply);
			CoDDataParser.ParseString(ref reply, ref maps, -1, "\n", ".d3dbsp", 0);
			Assert.Equal(new object[] { "mp_toujane", "mp_burgundy" }, maps.ToArray());

			ArrayList cfgs = new ArrayList();
			reply = "Directory of / .cfg\n---------------\nserver.cfg\ntdm.cfg\n";
			CoDDataParser.GetCommand(ref reply);
			CoDDataParser.ParseString(ref reply, ref cfgs, "\n");
			Assert.Equal(new object[] { "server.cfg", "tdm.cfg" }, cfgs.ToArray());

			ArrayList map = new ArrayList();
			reply = "map: mp_harbor\nnum score ping name\n  0 5 50 x\n";
			CoDDataParser.ParseString(ref reply, ref map, 1, "map:", "\n", 1);
			Assert.Equal(new object[] { " mp_harbor" }, map.ToArray());

			string name = "", value = "", defaultValue = "";
			reply = "\"sv_mapRotation\" is:\"gametype sd map mp_harbor^7\" default:\"^7\"\n";
			CoDDataParser.ParseCVAR(ref reply, ref name, ref value, ref defaultValue);
			Assert.Equal("sv_mapRotation", name);
			Assert.Equal("gametype sd map mp_harbor", CoDDataParser.RemoveColors(value));
			Assert.Equal("^7", defaultValue);

			CoDServerData data = new CoDServerData();
			CoDServerPlayer player = new CoDServerPlayer();
			player.mName = "^1[AB]^7Sarge";
			data.mPlayers.Add(player);
			reply = "PunkBuster Server: Player List: [Slot #] [GUID] [Address] [Status] [Power] [Auth Rate] [Recent SS] [O/S] [Name]\n"
				+ "PunkBuster Server: 7  0123456789abcdef0123456789abcdef(-) 10.0.0.2:28960 OK   1 5.0 0 (W) \"[AB]Sarge\"\n"
				+ "PunkBuster Server: End of Player List (1 Players)\n";
			CoDDataParser.ParsePBPlist(ref reply, ref data);
			Assert.Equal(7, player.mSlot);
		}
	}
}
