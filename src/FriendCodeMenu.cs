using UnityEngine;

/// <summary>
/// The friend code info popup. Its callers pass nothing, so it opens and closes as a BaseMenu.
/// </summary>
public class FriendCodeMenu : BaseMenu
{
}
