using UnityEngine;

/// <summary>
/// The spin shop. Its caller passes nothing, so it opens and closes as a BaseMenu.
/// </summary>
public class SpinShopMenu : BaseMenu
{
}
