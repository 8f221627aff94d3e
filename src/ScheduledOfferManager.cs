using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class LanguageObj {
    public string language;
    public string title;
    public string subtitle;
}
/// <summary>
/// Read from remote-settings JSON. The colours arrive as strings, and languages holds one title and
/// subtitle per language.
/// </summary>
public class ScheduledOffer
{
    public string id;
    public string imageUrl;
    public int duration;

    public List<LanguageObj> languages;

    public string titleTextColor;
    public string subtitleTextColor;
    public string freeTextColor;

    public string backGradientColor;
    public string backgroundColor;

    public int increasePercentage;

    public int minPayingSegment;
    public int maxPayingSegment;

    public string productType;
    public string productId;
    public int productAmount;
}
