using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Receives pointer-up events but does nothing with them.
/// </summary>
public class RaiseBarPresetScript : MonoBehaviour, IPointerUpHandler
{
    public void OnPointerUp(PointerEventData eventData)
    {
    }
    // Use this for initialization
    void Start()
    {
    }
    // Update is called once per frame
    void Update()
    {
    }
}
