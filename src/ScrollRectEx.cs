using UnityEngine.UI;

/// <summary>
/// The game's scroll view; its callers use it as a ScrollRect (StopMovement, the normalized
/// positions).
/// </summary>
public class ScrollRectEx : ScrollRect
{
}
