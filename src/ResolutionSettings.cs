using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

/// <summary>
/// A basic example of the <see cref="DropdownSettings"/> class showing how to add item to the dropdown.
/// </summary>
public class ResolutionSettings : DropdownSettings
{
	/// <summary>Reference to the toggle object for the fullscreen toggling.</summary>
    [SerializeField]
    private Toggle m_Toggle = null;
    /// <summary>Reference to the alpha component of the toggle object.</summary>
    private CanvasGroup m_ToggleAlpha = null;
    /// <summary>The save key used when saving the resolution preference.</summary>
    private readonly string m_ResolutionSaveKey = "RESOLUTION";
    /// <summary>The save key used when saving the screen fullscreen state.</summary>
    private readonly string m_FullscreenSaveKey = "FULLSCREEN";
    /// <summary>List of all the <see cref="Resolution"/> the screen can support.</summary>
    private List<Resolution> m_Resolutions = new List<Resolution>();
    /// <summary>Fullscreen state of the screen.</summary>
    private bool m_Fullscreen = true;
    
    /// <summary>
    /// Setting this applies the change at once through SetFullscreenState, which also saves it; the
    /// field is written twice so the getter stays in step.
    /// </summary>
    public bool fullscreen
    {
	    get { return m_Fullscreen; }
	    set
	    {
		    m_Fullscreen = value;
		    SetFullscreenState(value ? 1 : 0);
	    }
    }

    /// <summary>
    /// Resolutions must be read before anything saved is applied, since both SetResolution and
    /// SetFullscreenState index into m_Resolutions.
    /// </summary>
    private void Awake()
    {
        // Get the screen' resolutions
        GetResolutions();

        // Set the resolution and fullscreen state saved by the player
        if (Singleton<SaveAndLoadProxy>.Instance.HasKey(m_ResolutionSaveKey))
        {
            // The saved value is a dropdown index into the de-duplicated list, so it only means
            // the same resolution while the screen reports the same list.
            SetResolution(Singleton<SaveAndLoadProxy>.Instance.LoadInt(m_ResolutionSaveKey));
        }

        if (Singleton<SaveAndLoadProxy>.Instance.HasKey(m_FullscreenSaveKey))
        {
            // Runs after the saved resolution, so a saved fullscreen state of 1 replaces that
            // resolution with the highest one in the list.
            SetFullscreenState(Singleton<SaveAndLoadProxy>.Instance.LoadInt(m_FullscreenSaveKey));
        }
    }

    private void Start()
    {
        // Add the modified list to the dropdown menu
        AddResolutionsToDropdown();
        
        // Add all necessary listeners for changing value in the dropdown
        m_Toggle.isOn = m_Fullscreen;
        // Looked up here rather than in Awake, so ToggleFullscreen must not run before Start.
        m_ToggleAlpha = m_Toggle.GetComponentInChildren<CanvasGroup>();
        m_Toggle.onValueChanged.AddListener(ToggleFullscreen);
        // Listeners are added after the toggle and dropdown values are set, so those initial
        // assignments do not apply or save anything.
        dropdown.onValueChanged.AddListener(UpdatedValue);
    }

    private void UpdatedValue(int index)
    {
        // Set the resolution with the given index extracted from the modified list
        SetResolution(index);
    }
    
    /// <summary>
    /// An index at or past the end of the list keeps the current screen size but still saves the
    /// index and reapplies the fullscreen flag.
    /// </summary>
    private void SetResolution(int index) 
    {
        if (m_Resolutions.Count > index)
        {
            // Set the  resolution
            Resolution res = m_Resolutions[index];
            Screen.SetResolution(res.width, m_Resolutions[index].height, m_Fullscreen);
        }
        else
        {
            // Get the current resolution height and width
            Screen.SetResolution(Screen.width, Screen.height, m_Fullscreen);
        }
        
        // Save the new resolution
        Singleton<SaveAndLoadProxy>.Instance.SaveInt(m_ResolutionSaveKey, index);
    }

    /// <summary>
    /// Called by the Settings toggle to set the fullscreen state.
    /// </summary>
    /// <param name="state">The fullscreen state (True/False).</param>
    public void ToggleFullscreen(bool state)
    {
	    fullscreen = state;

        // The toggle is drawn dimmed at half alpha while windowed.
        if (state == true)
        {
            m_ToggleAlpha.alpha = 1.0f;
        }
        else
        {
            m_ToggleAlpha.alpha = 0.5f;
        }
    }

    /// <summary>
    /// Get all the resolutions the screen can support. 
    /// Unity returns a lot of duplicates in the list because the refresh rate of the screen isn't taken into account.
    /// This method removes all the duplicated entries.
    /// </summary>
    private void GetResolutions()
    {
        if(Screen.resolutions != null)
        {
            // Distinct compares whole Resolution values, so entries that differ only in refresh
            // rate stay unless Unity reports them as equal.
            m_Resolutions = Screen.resolutions.Distinct().ToList();
        }
        else
        {
            Debug.LogError("[ResolutionSettings] Couldn't find the screen' resolutions. Screen.resolutions[] is null or empty.");
        }
    }

    /// <summary>
    /// Get the list of all <see cref="Resolution"/> widths and heights.
    /// Generates a string in the shape of "width x height".
    /// Jams the values to the dropdown menu.
    /// </summary>
    private void AddResolutionsToDropdown()
    {
        List<string> options = new List<string>();
        
        // Go trough each of the items in the resolutions list
        for (int i = 0; i < m_Resolutions.Count; i++)
        {
            // Add the resolution' width x height format
            options.Add(m_Resolutions[i].width + " x " + m_Resolutions[i].height);
        }

        AddItemsToDropdown(options);
        // Set after the items are added, so the selected row matches the current screen size.
        dropdown.value = GetScreenToResolutionIndex();
    }

    /// <summary>
    /// When the script first runs, get the resolution and fullscreen settings the player already had.
    /// Since the array has been modified, this gets the index but disregards the refresh rate.
    /// If the settings being compared can't be found, it defaults to the first match (Min. res available)
    /// </summary>
    /// <returns>The index corresponding to the screen's resolution.</returns>
    private int GetScreenToResolutionIndex()
    {
        // Go trough the list of resolutions
        for (int i = 0; i < m_Resolutions.Count; i++)
        {
            // Get the resolution at the given index
            Resolution res = m_Resolutions[i];

            // If the resolution' width and height matches the screen's width and height, we found the match
            if (res.width == Screen.width && m_Resolutions[i].height == Screen.height)
            {
                return i;
            }
        }

        Debug.LogError("[ResolutionSettings] Couldn't get the screen' resolutions. Screen resolution does not exist in the resolutions list.");
        // Falls back to the first entry when the current size is not in the list.
        return 0;
    }
    
    /// <summary>
    /// Sets the state of fullscreen.
    /// 0 = Windowed, 1 = Fullscreen.
    /// </summary>
    /// <param name="state">The state of the screen.</param>
    private void SetFullscreenState(int state)
    {
        // Fullscreen disabled
        if (state == 0)
        {
            // Windowed keeps the current size; only the fullscreen flag changes.
            Screen.SetResolution(Screen.width, Screen.height, state == 0 ? false : true);
        }
        // Fullscreen Enabled
        else
        {
	        // Use the highest resolution available
	        Resolution highestRes = m_Resolutions.Last();
	        // Last() assumes the list is ordered smallest to largest and throws if it is empty.
	        Screen.SetResolution(highestRes.width, highestRes.height, state == 0 ? false : true);
        }
        
        // Save the new state for the screen
        Singleton<SaveAndLoadProxy>.Instance.SaveInt(m_FullscreenSaveKey, state);
        
        // Any non-zero value counts as fullscreen.
        m_Fullscreen = state != 0;
    }
}
