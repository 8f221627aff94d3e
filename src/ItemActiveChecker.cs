/*
 * Tracks whether any timed offer or the scheduled discount is running, and drives a countdown for
 * whichever ends first. Offers enter the local list through OfferManager events and, in Awake,
 * from the offers already active. Purchases and expiry take them out again. On each TimeManager
 * tick, Check prunes the list and chooses between offer and discount; the timer image is then
 * shown or hidden and its text filled from ShowShortestTime. Changes to IsActive are reported
 * through OnActiveStateChanged.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ItemActiveChecker : MonoBehaviour
{
    /// <summary>
    /// Raised from the IsActive setter only when the value actually flips, carrying the new value.
    /// </summary>
    public System.Action<bool> OnActiveStateChanged;
    
    bool m_ItemIsActive = false;
    /// <summary>
    /// True when an offer, not the discount, supplies the shown time; Check recomputes it from
    /// scratch on every tick.
    /// </summary>
    bool m_OfferIsShortest = false;
    bool chipLabelIsOn = false;
    List<OfferData> m_ListWithOffers = new List<OfferData>();
    /// <summary>
    /// Index into m_ListWithOffers of the offer that ends soonest. It only means something while
    /// m_OfferIsShortest is true, because Check resets it to 0 on each tick.
    /// </summary>
    int m_ShortestTimePos;

    [SerializeField]GameObject m_TimerImage;

    /// <summary>
    /// Formats remaining seconds for display. With an offer expiring at RealTime 5000 and RealTime
    /// now 4400, it formats 600; without a shortest offer it formats the discount's remaining
    /// seconds.
    /// </summary>
    string ShowShortestTime
    {
        get
        {
            if (m_OfferIsShortest)
            {
                return UITools.FormatTimeSeconds((int)m_ListWithOffers[m_ShortestTimePos].expireTime - TimeManager.Instance.RealTime);
            }
            else
            {
                return UITools.FormatTimeSeconds(ScheduledDiscountManager.Instance.GetDiscountActiveTimer);
            }
        }
    }

    [SerializeField]Text m_ShortestTimerText;

    void Awake()
    {
        OfferManager.OnFoundActivatedOffers += OnFoundActivatedOffers;
        ScheduledDiscountManager.OnScheduledDiscountActivated += OnScheduledDiscountActivated;
        OfferManager.OnOfferActivated += OnOfferActivated;
        TimeManager.OnTimeValueUpdated += OnTimeValueUpdated;
        ShopManager.OnShopProductBought += OnShopProductBought;

        // The badge is built with each scene, after the saved offers and the discount were
        // announced, so it takes those still running from their managers.
        foreach (OfferData offerData in OfferManager.Instance.Data.activeOffers)
            OnFoundActivatedOffers(offerData);
        if (ScheduledDiscountManager.Instance.GetDiscountActiveTimer > 0)
            IsActive = true;
    }
    void OnDestroy()
    {
        OfferManager.OnFoundActivatedOffers -= OnFoundActivatedOffers;
        ScheduledDiscountManager.OnScheduledDiscountActivated -= OnScheduledDiscountActivated;
        OfferManager.OnOfferActivated -= OnOfferActivated;
        TimeManager.OnTimeValueUpdated -= OnTimeValueUpdated;
        ShopManager.OnShopProductBought -= OnShopProductBought;
    }

    void OnFoundActivatedOffers(OfferData offerData)
    {
        IsActive = true;
        m_ListWithOffers.Add(offerData);
    }
    void OnScheduledDiscountActivated(DiscountItem discountItem)
    {
        IsActive = true;
    }
    void OnOfferActivated(OfferData offerData)
    {
        IsActive = true;
        m_ListWithOffers.Add(offerData);
    }
    void OnTimeValueUpdated()
    {
        // Check runs first so that the flag, the index and the list are current before
        // ShowShortestTime reads them.
        Check();

        if (m_ItemIsActive)
        {
            m_TimerImage.SetActive(true);
            m_ShortestTimerText.text = ShowShortestTime;
        }
        else
        {
            m_TimerImage.SetActive(false);
        }
    }
    void OnShopProductBought(ShopProduct shopProduct)
    {
        for (int i = m_ListWithOffers.Count - 1; i >= 0; i--)
        {
            // Matches the bought product's type string against the enum name of each offer's type.
            if (shopProduct.type == m_ListWithOffers[i].type.ToString())
            {
                // The loop runs backwards, so a RemoveAt shifts no entry still to be visited and
                // every match is removed.
                m_ListWithOffers.RemoveAt(i);
            }
        }
    }

    void Check()
    {
        // Check if Offer has Expired
        m_ShortestTimePos = 0;
        m_OfferIsShortest = false;

        // The loop runs backwards so that RemoveAt does not shift entries that are still to be
        // visited. Any running offer that ends before the discount makes the offer the shortest.
        for (int i = m_ListWithOffers.Count - 1; i >= 0 ; i--)
        {
            if (m_ListWithOffers[i].expireTime <= TimeManager.Instance.RealTime)
            {
                m_ListWithOffers.RemoveAt(i);
            }
            else if (ScheduledDiscountManager.Instance.GetDiscountActiveTimer > 0 && i < m_ListWithOffers.Count)
            {
                if (m_ListWithOffers[i].expireTime - TimeManager.Instance.RealTime < ScheduledDiscountManager.Instance.GetDiscountActiveTimer)
                {
                    m_OfferIsShortest = true;
                }
            } 
            else
            {
                m_OfferIsShortest = true;
            }
        }

        // Check if offer is coming closest to expiration
        if (m_OfferIsShortest)
        {
            // This second pass picks the smallest remaining time. On a tie the earlier index wins,
            // because the comparison is strict.
            for (int i = 0; i < m_ListWithOffers.Count; i++)
            {
                if (m_ListWithOffers[i].expireTime - TimeManager.Instance.RealTime 
                    < m_ListWithOffers[m_ShortestTimePos].expireTime - TimeManager.Instance.RealTime)
                {
                    m_ShortestTimePos = i;
                }
            }
        }

        if (m_ListWithOffers.Count == 0)
        {
            m_OfferIsShortest = false;
        }
        
        // IsActive is cleared only once no offers remain and the discount timer is below zero; a
        // timer of exactly zero keeps it set.
        if (m_ListWithOffers.Count <= 0 && ScheduledDiscountManager.Instance.GetDiscountActiveTimer < 0)
        {
            IsActive = false;
        }
    }

    public bool IsActive
    {
        get
        {
            return m_ItemIsActive;
        }
        // The setter is private, so only the event handlers and Check change the state.
        private set
        {
            bool previousValue = m_ItemIsActive;
            m_ItemIsActive = value;
            if (previousValue != m_ItemIsActive && OnActiveStateChanged != null)
                OnActiveStateChanged(m_ItemIsActive);
        }
    }
}
