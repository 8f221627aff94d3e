// Stands in for the game's server behind APIManager: it answers each action from what was sent and what it keeps (referral codes and links, invitees, used invite codes, friend codes and requests, push tokens); abTest values and the account's country come from its settings, and every action fails while the settings say the network is down.
// Settings: the JSON file named by env GAME_SERVER_SETTINGS, read again on every call (all keys optional):
//   { "networkDown": false, "countryCode": "DE", "linkBase": "https://invite.localhost/",
//     "abTests": { "privacyInit": 1, "shortIntro": 0 }, "stateFile": "/tmp/server-state.json" }
// "stateFile" keeps the server's records in that file, across runs and for every player on this machine;
// without it they live in memory until EngineLoop.Reset.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace GameServer
{
	public static class Server
	{
		public class Settings
		{
			public bool networkDown;
			public string countryCode = "US";
			public string linkBase = "https://invite.localhost/";
			public Dictionary<string, int> abTests = new Dictionary<string, int>();
			public string stateFile;
		}

		/// <summary>The server's records; players are known by the device id APIManager sends.</summary>
		public class State
		{
			public Dictionary<string, string> referralCodes = new Dictionary<string, string>();
			public List<string> inviterCodes = new List<string>();
			/// <summary>Referral code -> players who joined with it and whose inviter was not rewarded yet.</summary>
			public Dictionary<string, List<string>> invitees = new Dictionary<string, List<string>>();
			public List<string> usedInvite = new List<string>();
			public Dictionary<string, string> friendCodes = new Dictionary<string, string>();
			/// <summary>Open friend requests as "from>to".</summary>
			public List<string> friendRequests = new List<string>();
			public Dictionary<string, string> pushTokens = new Dictionary<string, string>();
		}

		static readonly JsonSerializerOptions s_Json = new JsonSerializerOptions { IncludeFields = true };
		static readonly Random s_Random = new Random();
		static State s_State = new State();

		static Server()
		{
			UnityEngine.EngineLoop.AddResetHandler(() => s_State = new State());
		}

		public static Settings ReadSettings()
		{
			string path = Environment.GetEnvironmentVariable("GAME_SERVER_SETTINGS");
			return string.IsNullOrEmpty(path) || !File.Exists(path) ? new Settings() : JsonSerializer.Deserialize<Settings>(File.ReadAllText(path), s_Json);
		}

		/// <summary>The records as they stand (read from the state file when one is set).</summary>
		public static State Records
		{
			get
			{
				string file = ReadSettings().stateFile;
				return string.IsNullOrEmpty(file) || !File.Exists(file) ? s_State : JsonSerializer.Deserialize<State>(File.ReadAllText(file), s_Json);
			}
		}

		/// <summary>
		/// Answers one action of a player: true with the reply's message and values, or false with
		/// the reason (a friend-request error code for "backendAddFriendByCode").
		/// </summary>
		public static bool Call(string player, string action, object[] args, out string message, out object[] reply)
		{
			Settings settings = ReadSettings();
			message = null;
			reply = new object[0];
			if (settings.networkDown)
			{
				message = "network down";
				return false;
			}
			State state = Records;
			string code;
			switch (action)
			{
				case "backendAuthenticate":
					reply = new object[] { player };
					break;
				case "backendAccountDetails":
					reply = new object[] { settings.countryCode };
					break;
				case "abTest":
					message = (string)args[0];
					var variant = new Dictionary<string, object>();
					if (settings.abTests.ContainsKey(message))
						variant["itemAmount"] = settings.abTests[message];
					reply = new object[] { variant };
					break;
				case "registerPushToken":
					state.pushTokens[player] = (string)args[0];
					break;
				case "initDB":
					code = state.referralCodes.GetValueOrDefault(player);
					reply = new object[] { code != null && state.invitees.ContainsKey(code) ? new List<string>(state.invitees[code]) : new List<string>() };
					break;
				case "referFriendGetReferralCode":
					if (!state.referralCodes.TryGetValue(player, out code))
					{
						message = "no referral code";
						return false;
					}
					reply = new object[] { code };
					break;
				case "referFriendCreateReferralLink":
					if (!state.referralCodes.TryGetValue(player, out code))
						state.referralCodes[player] = code = NewCode(8, state.referralCodes.Values);
					message = settings.linkBase + code;
					reply = new object[] { code };
					break;
				case "referFriendSaveInviterToDB":
					code = (string)args[0];
					if (!state.inviterCodes.Contains(code))
						state.inviterCodes.Add(code);
					break;
				case "referFriendCheckInviteUsedAlready":
					reply = new object[] { state.usedInvite.Contains(player) };
					break;
				case "referFriendSaveInviteeToDB":
					code = (string)args[0];
					if (!state.inviterCodes.Contains(code) || state.usedInvite.Contains(player))
					{
						message = state.usedInvite.Contains(player) ? "invite already used" : "unknown referral code";
						return false;
					}
					state.usedInvite.Add(player);
					if (!state.invitees.ContainsKey(code))
						state.invitees[code] = new List<string>();
					state.invitees[code].Add(player);
					break;
				case "referFriendSaveProcessedInviteesToDB":
					code = state.referralCodes.GetValueOrDefault(player);
					if (code != null)
						state.invitees.Remove(code);
					break;
				case "backendGetFriendCode":
					if (!state.friendCodes.TryGetValue(player, out code))
						state.friendCodes[player] = code = NewCode(12, state.friendCodes.Values);
					reply = new object[] { code };
					break;
				case "backendAddFriendByCode":
					string friend = state.friendCodes.FirstOrDefault(p => p.Value == (string)args[0]).Key;
					if (friend == null || friend == player)
						message = "102";
					else if (state.friendRequests.Contains(player + ">" + friend))
						message = "101";
					else if (state.friendRequests.Contains(friend + ">" + player))
						message = "103";
					else
						state.friendRequests.Add(player + ">" + friend);
					if (message != null)
						return false;
					break;
				default:
					message = "unknown action " + action;
					return false;
			}
			Keep(settings, state);
			return true;
		}

		static void Keep(Settings settings, State state)
		{
			s_State = state;
			if (!string.IsNullOrEmpty(settings.stateFile))
				File.WriteAllText(settings.stateFile, JsonSerializer.Serialize(state, s_Json));
		}

		static string NewCode(int length, IEnumerable<string> taken)
		{
			const string alphabet = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";
			string code;
			do
				code = new string(Enumerable.Range(0, length).Select(i => alphabet[s_Random.Next(alphabet.Length)]).ToArray());
			while (taken.Contains(code));
			return code;
		}
	}
}
