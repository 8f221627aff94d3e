using UnityEngine;
using UnityEngine.UI;
using TMPro;

// This script updates the string the TextMeshPro in the 3DSpot Object.  
// This is so that all the features of TMPro can be utilized, including language dropdown menus.
public class SpotText : MonoBehaviour {
    
    public TextMeshPro TMProSpotName;

    // The text fades out the closer the pointer gets
    float    solidDistance = 2.0f;
    float    baseDistance = 4.0f;

    bool            checkDistance = true;
    void Update()
    {
	// While cluster animation runs or input is locked, the label stays fully transparent.
	if (ClusterAnimationManager.IsActive || WorldManager.UserInputLocked)
	{
		FadeOut();
        	return;
	}
	
        if (checkDistance)
        {
            // The distance is measured past a 4 unit margin and clamped to at least 2, so alpha is
            // 1 within 6 units and 0.5 at 8.
            float distance = Vector3.Distance(ClusterDetector.Pointer, transform.position) - baseDistance;
            if (distance < solidDistance)
                distance = solidDistance;

            float viewPoint = solidDistance / distance;

            if (TMProSpotName != null)
                TMProSpotName.color = new Color(1f, 1f, 1f, viewPoint); //For fading out the 3D Text
        }
        
    }

    public void SetSpotName(string key, bool ticket = false, string additives = "")
    {
        // Uses TMProSpotName before its null checks, so the reference has to be set.
        TMProSpotName.font = TMPFontManager.instance.GetCurrentFont();
        
        if (additives != string.Empty)
        {
            if (TMProSpotName != null)
                TMProSpotName.text = LanguageManager.GetText(key).ToUpper() + " - " + additives;
        }
        else
        {
            if (TMProSpotName != null)
                TMProSpotName.text = LanguageManager.GetText(key).ToUpper();
        }

        if (ticket)
        {
            if (TMProSpotName != null)
                TMProSpotName.text += "<sprite name=ticket>";
        }
    }

    void FadeOut()
    {
        if (TMProSpotName != null)
        {
            if (TMProSpotName.color.a != 0)
            {
                if (TMProSpotName != null)
                    TMProSpotName.color = new Color(1f, 1f, 1f, 0f); //For fading out the 3D Text
            }
        }
    }
}
