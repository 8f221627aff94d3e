using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Opens the menus by type and hides them by name. Show finds the menu placed under this object
/// (or an active one in the scene), else copies the prefab listed in menus, else makes one; the
/// listed MenuType tells whether it opens full screen. Escape hides the open menus that are not
/// dontHideOnQuit.
/// </summary>
public class MenuManager : Singleton<MenuManager>
{
	[System.Serializable]
	public class MenuEntry
	{
		public BaseMenu prefab;
		public MenuType type;
	}

	public List<MenuEntry> menus = new List<MenuEntry>();

	public MoveParticlesComp ticketParticles;
	public Vector3[] ticketParticlesPath;

	// Names of the menus that raised OnMenuOpened and not yet OnMenuClosed.
	private readonly HashSet<string> _openMenuNames = new HashSet<string>();

	public bool IsMenuOpen
	{
		get { return OpenMenus().Count > 0; }
	}

	private void Awake()
	{
		BaseMenu.OnMenuOpened += OnMenuOpened;
		BaseMenu.OnMenuClosed += OnMenuClosed;
		GameEvents.OnEscapeClicked += OnEscapeClicked;
	}

	private void OnDestroy()
	{
		BaseMenu.OnMenuOpened -= OnMenuOpened;
		BaseMenu.OnMenuClosed -= OnMenuClosed;
		GameEvents.OnEscapeClicked -= OnEscapeClicked;
	}

	private void OnMenuOpened(string menuName)
	{
		_openMenuNames.Add(menuName);
	}

	private void OnMenuClosed(string menuName)
	{
		_openMenuNames.Remove(menuName);
	}

	public void Show<T>(params object[] args) where T : BaseMenu
	{
		MenuEntry entry = menus.Find(e => e.prefab is T);

		T menu = GetComponentInChildren<T>(true);
		if (menu == null)
			menu = FindObjectOfType<T>();

		if (menu == null && entry != null)
		{
			menu = (T)Instantiate(entry.prefab, transform);
			// Named as the prefab, so that Hide(name) and the names BaseMenu checks match.
			menu.name = entry.prefab.name;
		}
		else if (menu == null)
		{
			GameObject go = new GameObject(typeof(T).Name);
			go.transform.SetParent(transform, false);
			menu = go.AddComponent<T>();
		}

		menu.MenuType = entry != null ? entry.type : MenuType.Popup;
		menu.Show(args);
	}

	public void Hide(string menuName)
	{
		foreach (BaseMenu menu in OpenMenus())
		{
			if (menu.name == menuName)
				menu.Hide();
		}
	}

	private void OnEscapeClicked()
	{
		foreach (BaseMenu menu in OpenMenus())
		{
			if (!menu.dontHideOnQuit)
				menu.Hide();
		}
	}

	// Live, active menus that are open; names left by menus destroyed with a scene drop out.
	private List<BaseMenu> OpenMenus()
	{
		return new List<BaseMenu>(FindObjectsOfType<BaseMenu>()).FindAll(m => _openMenuNames.Contains(m.name));
	}
}

public enum MenuType
{
	Popup,
	FullScreen
}
