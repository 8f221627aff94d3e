using UnityEngine;

public class SettingsButtonToggle : MonoBehaviour 
{
    public GameObject enabledGO;
    public GameObject disabledGO;

    // Use this for initialization
    void Start ()
    {
		
    }
	
    // Update is called once per frame
    void Update ()
    {
		
    }

    /// <summary>
    /// Exactly one of the two objects is active for a given value.
    /// </summary>
    public void OnValueChanged(bool value)
    {
        enabledGO.SetActive(value);
        disabledGO.SetActive(!value);
    }
}
