using UnityEngine;

/// <summary>
/// One status symbol: its id, price in chips, sprites and whether the player owns it.
/// </summary>
[System.Serializable]
public class StatusSymbolInfo
{
	public string id;
	public long chips;
	public StatusSymbolState state;
	public Sprite symbol;
	public Sprite symbolGlow;
}

public enum StatusSymbolState
{
	AVAILABLE,
	OWNED
}
