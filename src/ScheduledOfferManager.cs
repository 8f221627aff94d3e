/*
 * Turns scheduled items of type offer and spin_offer into OfferData and hands them to
 * OnScheduledOfferActivated, which OfferManager uses to activate them. An item is skipped while an
 * offer of the same type is active, or when its id matches the last id saved for its product type.
 * Spin offers also need the player's paying segment to be in range. Titles come from the entry for
 * the selected language.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// JsonUtility fills nested list elements only for types marked Serializable.
/// </summary>
[System.Serializable]
public class LanguageObj {
    public string language;
    public string title;
    public string subtitle;
}
/// <summary>
/// The color fields are HTML color strings such as #RRGGBB, parsed in ActivateOffer.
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

public class ScheduledOfferManager : Singleton<ScheduledOfferManager>
{
	public delegate void ScheduledOfferActivatedDelegate(OfferData offerData);
	public static ScheduledOfferActivatedDelegate OnScheduledOfferActivated;

	private ScheduledOffer _scheduledOffer;

	private const string SCHEDULED_OFFER_TYPE = "offer";
	private const string SCHEDULED_SPIN_OFFER_TYPE = "spin_offer";
	private const string SAVE_KEY = "ScheduledOfferSaveKey";
	private const string SAVE_KEY_SPIN = "ScheduledSpinOfferSaveKey";

	void Start()
	{
		ScheduledItemManager.OnScheduledItemFound += OnScheduledItemFound;
	}

	private void OnScheduledItemFound(string type, string jsonString, DateTime endTime)
	{
		if (type == SCHEDULED_OFFER_TYPE)
		{
			_scheduledOffer = JsonUtility.FromJson<ScheduledOffer>(jsonString);
			if (IsAllowed(_scheduledOffer, OfferType.SCHEDULED_OFFER))
			{
				ActivateOffer(_scheduledOffer, OfferType.SCHEDULED_OFFER);
			}
		}
		else if (type == SCHEDULED_SPIN_OFFER_TYPE)
		{
			_scheduledOffer = JsonUtility.FromJson<ScheduledOffer>(jsonString);

			if (IsAllowed(_scheduledOffer, OfferType.SPIN_TOKEN))
			{
				int paySegment = ShopManager.Instance.GetUserPayingSegment();
				// Both bounds are inclusive: with a range of 2 to 4, segment 4 passes and segment
				// 5 does not.
				if (paySegment >= _scheduledOffer.minPayingSegment && paySegment <= _scheduledOffer.maxPayingSegment)
				{
					ActivateOffer(_scheduledOffer, OfferType.SPIN_TOKEN);
			
				}
				else
				{
					Debug.Log("Scheduled offer not allowed for paying segment! " + paySegment);
				}
			}
		}

	}


	private bool IsAllowed(ScheduledOffer scheduledOffer, OfferType offerType)
	{
		if (OfferManager.Instance.HasActiveOfferWithType(offerType))
			return false;
		
		// Spin token products and all other products keep separate last-seen ids, so one id of
		// each kind is remembered.
		if (scheduledOffer.id != SaveAndLoadProxy.Instance.Load(GetSaveKey(scheduledOffer.productType)))
		{
			return true;
		}
		
		return false;
	}

	private string GetSaveKey(string offerType)
	{
		// productType is compared with the SPIN_TOKEN enum name.
		if (offerType == ShopProductCurrencyType.SPIN_TOKEN.ToString())
			return SAVE_KEY_SPIN;

		return SAVE_KEY;
	}

	private void ActivateOffer(ScheduledOffer scheduledOffer, OfferType offerType)
	{
		// The id is saved before the language lookup, so an offer with no entry for the selected
		// language is still recorded and is not tried again.
		SaveAndLoadProxy.Instance.Save(GetSaveKey(scheduledOffer.productType), scheduledOffer.id);
		var languageObj = GetLanguageObj(scheduledOffer);

		if(languageObj ==  null)
			return;
			
		// With maxActivations of 1, OfferManager treats this id as a single-use offer.
		var offerData = new OfferData
			{
				id = scheduledOffer.id,
				title = languageObj.title,
				subTitle = languageObj.subtitle,
				type = offerType,
				duration = scheduledOffer.duration,
				maxActivations = 1,
				imageUrl = scheduledOffer.imageUrl,
				increasePercentage = scheduledOffer.increasePercentage,
				productType = scheduledOffer.productType,
				productId = scheduledOffer.productId,
				productAmount = scheduledOffer.productAmount
			};
		
		ColorUtility.TryParseHtmlString(scheduledOffer.titleTextColor, out offerData.titleTextColor);
		ColorUtility.TryParseHtmlString(scheduledOffer.subtitleTextColor, out offerData.subtitleTextColor);
		ColorUtility.TryParseHtmlString(scheduledOffer.freeTextColor, out offerData.freeTextColor);
		ColorUtility.TryParseHtmlString(scheduledOffer.backgroundColor, out offerData.backgroundColor);
		ColorUtility.TryParseHtmlString(scheduledOffer.backGradientColor, out offerData.backGradientColor);
		
		if(OnScheduledOfferActivated != null)
			OnScheduledOfferActivated(offerData);
	}

	private LanguageObj GetLanguageObj(ScheduledOffer scheduledOffer)
	{
		// Matches the lower-cased language enum name exactly against each entry, with no fallback
		// language.
		var lang = LanguageManager.SelectedLanguage.ToString().ToLower();
		foreach (var langObj in scheduledOffer.languages)
		{
			if(lang == langObj.language)
				return langObj;
		}

		return null;
	}

	void Update()
	{
		
	}
}
