/*
 * The human player's PlayerInfo. Reputation, chips, tickets and avatar name live in
 * SaveAndLoadProxy under fixed keys instead of the base fields: each get parses the stored string,
 * and each set writes it immediately. Init seeds the start values when no reputation is saved, and
 * the default avatar name when none is saved.
 */
using System;
using UnityEngine;

[Serializable]
public class UserInfo : PlayerInfo
{
	private const long START_CHIPS = 20000;
	private const int START_TICKETS = 0;
	private const float START_REPUTATION = 0;
	private const string START_AVATAR_NAME = "avatar_player";

	public void Init()
	{
		IsHuman = true;

		// The reputation key serves as the marker for an existing profile. Reset overwrites all
		// four values, including the avatar name.
		string savedRep = SaveAndLoadProxy.Instance.Load("UserReputation");
		if (string.IsNullOrEmpty(savedRep))
		{
			Reset();
		}

		string savedAvatarName = SaveAndLoadProxy.Instance.Load("AvatarName");
		if (string.IsNullOrEmpty(savedAvatarName))
		{
			AvatarName = START_AVATAR_NAME;
		}
	}

	public override float Reputation
	{
		// The Parse getters need a stored numeric string, so Init or Reset must have run before
		// any read.
		get { return float.Parse(SaveAndLoadProxy.Instance.Load("UserReputation")); }
		set { SaveAndLoadProxy.Instance.Save("UserReputation", value.ToString()); }
	}

	public override long TotalChips
	{
		get { return long.Parse(SaveAndLoadProxy.Instance.Load("UserChips")); }
		set { SaveAndLoadProxy.Instance.Save("UserChips", value.ToString()); }
	}

	public override int TotalTickets
	{
		get { return int.Parse(SaveAndLoadProxy.Instance.Load("UserTickets")); }
		set { SaveAndLoadProxy.Instance.Save("UserTickets", value.ToString()); }
	}
	
	public string AvatarName
	{
		get { return SaveAndLoadProxy.Instance.Load("AvatarName"); }
		set { SaveAndLoadProxy.Instance.Save("AvatarName", value); }
	}

	public void Reset()
	{
		// Each assignment saves at once; a new profile starts with 20000 chips and zero tickets
		// and reputation.
		TotalChips = START_CHIPS;
		TotalTickets = START_TICKETS;
		Reputation = START_REPUTATION;
		AvatarName = START_AVATAR_NAME;
	}
}
