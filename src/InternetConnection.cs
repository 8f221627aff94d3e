using System;

/// <summary>
/// Tells whether the game's server can be reached: down while the server stand-in's settings say
/// "networkDown" (see stubs/GameServer/Server.cs, env GAME_SERVER_SETTINGS).
/// </summary>
public class InternetConnection : Singleton<InternetConnection>
{
	public void CheckConnection(Action onNoConnection, Action onConnected)
	{
		if (GameServer.Server.ReadSettings().networkDown)
			onNoConnection();
		else
			onConnected();
	}
}
