/*
 * Tints the Image and/or Text on this object with one of the current match spot's cluster colors,
 * chosen by clusterColor, and keeps the alpha set in the inspector. Start looks up the cluster of
 * MatchManager's current spot, caches the components and applies the color once. Later changes to
 * clusterColor or alpha are therefore not picked up.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetPokerColor : MonoBehaviour {
    private Image _image = null;
    private Text _text = null;

    private ClusterManager _clusterManager;
    private ClusterID _clusterID;

    public enum Colors {Land, Sea, Halo, Spot, Table, PokerBackground};
    public Colors clusterColor;

    /// <summary>
    /// Replaces the cluster color's own alpha on both the image and the text.
    /// </summary>
    [Range(0, 1)]
    public float alpha = 1;
    // Use this for initialization
    void Start ()
    {
        _clusterManager = ClusterManager.Instance;
        _clusterID = Singleton<MatchManager>.Instance.CurrentSpot.clusterId;

        // Either component may be missing, and SetColor tints only the ones that were found.
        _image = GetComponent<Image>();
        _text = GetComponent<Text>();

        GetColor();
    }
	
    void GetColor()
    {
        Color color = new Color();
        // A value outside the listed cases falls back to white.
        switch (clusterColor)
        {
        case Colors.Land:
            color = _clusterManager.GetLandColorOfCluster(_clusterID);
            break;
        case Colors.Sea: 
            color = _clusterManager.GetSeaColorOfClusterId(_clusterID);
            break;
        case Colors.Halo: 
            color = _clusterManager.GetHaloColorOfClusterId(_clusterID);
            break;
        case Colors.Spot: 
            color = _clusterManager.GetSpotColorOfClusterId(_clusterID);
            break;
        case Colors.Table: 
            color = _clusterManager.GetTableColorOfClusterId(_clusterID);
            break;
        case Colors.PokerBackground:
            color = _clusterManager.GetPokerBackgroundColorOfClusterId(_clusterID);
            break;
        default: 
            color = Color.white;
            break;
        }
        
        SetColor(color);

    }

    void SetColor(Color color)
    {
        if (_image != null)
            _image.color = new Color(color.r, color.g, color.b, alpha);
        if(_text != null)
            _text.color = new Color(color.r, color.g, color.b, alpha);
    }
}
