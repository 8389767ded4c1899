using System;
using System.Collections;

namespace SyreZo
{
	/// <summary>
	/// one player as the status reply of a server lists him
	/// </summary>
	public class CoDServerPlayer
	{
		public string mName = "";
		public int mScore;
		public int mPing;
		// PunkBuster slot, filled from a pb_sv_plist reply
		public int mSlot;
	}

	/// <summary>
	/// the variables and the players of one server
	/// </summary>
	public class CoDServerData
	{
		public Hashtable mVariables = new Hashtable();
		public ArrayList mPlayers = new ArrayList();
	}
}
