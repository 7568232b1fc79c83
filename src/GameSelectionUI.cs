using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The list of games after login: games waiting for the player, games waiting for the opponent
/// and suggested players to start a game with.
/// </summary>
public class GameSelectionUI : MonoBehaviour
{
	#region public member
	public static bool disable, headerDisable, fromGuessScreen;
	public static PlayerData currentPlayerData;
	public static List<PlayerData> yourTurnPlayerData = new List<PlayerData>();
	public static List<PlayerData> theirTurnPlayerData = new List<PlayerData>();
	public static List<PlayerData> SuggestedPlayerData = new List<PlayerData>();
	public static List<TextureContainer> TexContainer = new List<TextureContainer>();

	public struct PlayerData
	{
		public int userId, playId;
		public string PlayerName;
		public Texture2D profilepic;
		public long time;
		public int guess;
		public string picURL;
		public int seen;
		public string fbUId;
		public int totalCounter, level;

		public PlayerData(int _userId, int _playId, string _PlayerName, Texture2D _profilepic, long _time, int _guess, string _picURL, int _seen, string _fbUId, int _totalCounter, int _level)
		{
			userId       = _userId;
			playId       = _playId;
			PlayerName   = _PlayerName;
			profilepic   = _profilepic;
			time         = _time;
			guess        = _guess;
			picURL       = _picURL;
			seen         = _seen;
			fbUId        = _fbUId;
			totalCounter = _totalCounter;
			level        = _level;
		}
	}

	public struct TextureContainer
	{
		public double playerId;
		public Texture2D tex;

		public TextureContainer(double _playerId, Texture2D _tex)
		{
			playerId = _playerId;
			tex      = _tex;
		}
	}
	#endregion

	#region Methods
	public static long UnixTimestampFromDateTime(DateTime date)
	{
		return (long)(date - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
	}
	#endregion
}
