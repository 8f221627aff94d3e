/*
 * Shows every status symbol from all categories in a horizontally scrolling strip that wraps
 * around. Awake creates one tile per item and names it by the item's id. OnEnable restyles each
 * tile by ownership and, after the frame ends, scrolls to the owned symbol worth the most chips.
 * While no drag is in progress, Update moves at most one tile per frame from one end of the strip
 * to the other.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ProfileMenuStatusSymbols : MonoBehaviour, IBeginDragHandler, IEndDragHandler
{
    public GameObject statusSymbolPrefab;
    public RectTransform statusSymbolContainer;
    private bool _dragging;

    void Awake()
    {
        List<StatusSymbolCategory> statusSymbolList = StatusSymbolManager.Instance.CategoryList;

        foreach (StatusSymbolCategory category in statusSymbolList)
        {
            foreach (StatusSymbolInfo statusInfo in category.items)
            {
                CreateStatusSymbolGameObject(statusInfo);
            }
        }

        statusSymbolPrefab.SetActive(false);
    }

    private void CreateStatusSymbolGameObject(StatusSymbolInfo statusInfo)
    {
        var statusSymbol = Instantiate(statusSymbolPrefab, statusSymbolContainer);
        // The id name lets OnEnable find this tile again with Find.
        statusSymbol.name = statusInfo.id;
    }

    void OnEnable()
    {
        List<StatusSymbolCategory> statusSymbolList = StatusSymbolManager.Instance.CategoryList;

        var index = 0;
        var mostExpansiveOwnedId = string.Empty;
        long mostExpansiveOwnedChips = 0;

        foreach (StatusSymbolCategory category in statusSymbolList)
        {
            foreach (StatusSymbolInfo statusInfo in category.items)
            {
                var item = statusSymbolContainer.Find(statusInfo.id);
                var symbol = item.transform.GetChild(0).GetComponent<Image>();
                var background = item.GetComponent<Image>();
                background.sprite = statusInfo.symbolGlow;

                // Owned items show their symbol over an opaque background; other items get a
                // background at 60/255 alpha and no symbol.
                if (statusInfo.state == StatusSymbolState.OWNED)
                {
                    background.color = UnityEngine.Color.white;
                    symbol.enabled = true;
                    symbol.sprite = statusInfo.symbol;
                    // The comparison is strictly greater, so the first owned item wins a tie and
                    // an item worth 0 chips is never chosen.
                    if(statusInfo.chips > mostExpansiveOwnedChips)
                    {
                        mostExpansiveOwnedId = statusInfo.id;
                        mostExpansiveOwnedChips = statusInfo.chips;
                    }
                }
                else
                {
                    background.color = new UnityEngine.Color(1, 1, 1, (60.0f/255.0f));
                    symbol.enabled = false;
                }

                index++;
            }
        }

        StartCoroutine(DelayedScroll(mostExpansiveOwnedId));
    }

    private IEnumerator DelayedScroll(string mostExpansiveOwnedId)
    {
        // Waits for the end of the frame so the scroll rect has finished its layout before it is
        // repositioned.
        yield return new WaitForEndOfFrame();

        // If nothing owned is worth more than 0 chips, the scroll position is left alone.
        if (mostExpansiveOwnedId == string.Empty)
        {
            yield break;
        }

        var childIndex = 0;
        // Uses the tile's current sibling index, which wrapping may have changed; for example,
        // index 6 sets the normalized position to 0.25.
        foreach (Transform child in statusSymbolContainer)
        {
            if (child.name == mostExpansiveOwnedId)
            {
                float normalizedTargetPosition = (float)childIndex / 24f;
                GetComponent<ScrollRect>().horizontalNormalizedPosition = normalizedTargetPosition;
                yield break;
            }

            childIndex++;
        }
    }

    void Update()
    {
        if (_dragging)
        {
            return;
        }

        SwapElements();
    }

    /// <summary>
    /// Swaps the last/first elements if there are not visible
    /// </summary>
    private void SwapElements()
    {
        var containerPos = statusSymbolContainer.anchoredPosition;
        // Past 500 units, the far-end tile moves to the near end and the container shifts back 280
        // to make up for it.
        if (containerPos.x > 500)
        {
            var lastElement = statusSymbolContainer.GetChild(statusSymbolContainer.childCount - 1).GetComponent<RectTransform>();
            lastElement.SetAsFirstSibling();
            statusSymbolContainer.anchoredPosition += new Vector2(-280, 0);
        }
        else if (statusSymbolContainer.anchoredPosition.x < -500)
        {
            var firstElement = statusSymbolContainer.GetChild(0).GetComponent<RectTransform>();
            firstElement.SetAsLastSibling();
            statusSymbolContainer.anchoredPosition += new Vector2(280, 0);
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        _dragging = false;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        _dragging = true;
    }
}
