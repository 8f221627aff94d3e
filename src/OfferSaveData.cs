using System;
using System.Collections.Generic;

/// <summary>
/// What OfferManager keeps under "OfferSaveData": every offer made so far and the running ones.
/// </summary>
[Serializable]
public class OfferSaveData
{
	public List<OfferData> activeOffers;
	public List<OfferData> offers;
	public bool hasSeenOutOfChipsOffer;
}
