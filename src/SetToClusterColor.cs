/*
 * Colors this Image with the current spot's cluster table color, or with the sea color when the
 * object is named "TableColor". If a gradient material is assigned, Start writes magenta into its
 * _Color property and that same cluster color into _Color2, once.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetToClusterColor : MonoBehaviour
{
  public Material gradientMaterial;
  
  void Start ()
  {
    Color color = ClusterManager.Instance.GetTableColorOfClusterId(Singleton<MatchManager>.Instance.CurrentSpot.clusterId);
    if (gameObject.name == "TableColor")
    {
      color = ClusterManager.Instance.GetSeaColorOfClusterId(Singleton<MatchManager>.Instance.CurrentSpot.clusterId);
    }
    Image image = GetComponent<Image>();
    image.color = color;

    if (gradientMaterial != null)
    {
      gradientMaterial.SetColor("_Color", Color.magenta);
      gradientMaterial.SetColor("_Color2", color);
    }
  }
	
  // Update is called once per frame
  void Update ()
  {
		
  }
}
