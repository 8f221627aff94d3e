/*
 * Builds a list of auto-spin option buttons from integers, measures the list's natural height, and
 * then collapses or expands it by changing its RectTransform height. Initialize creates the items
 * in descending order. A coroutine then waits for layout to settle, records the height and
 * collapses the list instantly. Show and Hide do nothing when the list is already in the requested
 * state. Pressing any item raises a shared static event, which this component handles by
 * collapsing the list with an animation.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace IxdeTo.PokerWorld.Slots.AutoSpin
{
    public class AutoSpinDropdown : MonoBehaviour
    {
        [SerializeField]
        AutoSpinDropdownItem m_ItemPrefab;
        [SerializeField]
        RectTransform m_RectTransform;
        [SerializeField]
        ContentSizeFitter m_ContentSizeFitter;

        public bool IsOpen { get; private set; }
        float m_DropdownHeight;

        void Awake()
        {
            Events.OnAutoSpinDropdownItemPressed += OnAutoSpinDropdownItemPressed;
        }

        void OnDestroy()
        {
            Events.OnAutoSpinDropdownItemPressed -= OnAutoSpinDropdownItemPressed;
        }

        public void Initialize(List<int> dropdownValues)
        {
            // Sort then Reverse gives descending order, so [10, 50, 25] becomes [50, 25, 10]; this
            // reorders the caller's list in place.
            dropdownValues.Sort();
            dropdownValues.Reverse();
            for (int i=0; i < dropdownValues.Count; i++)
            {
                var item = Instantiate(m_ItemPrefab, transform, false);
                item.SetValue(dropdownValues[i]);
            }
        	// IsOpen is forced to true first because Hide returns early when the list is not open;
        	// this makes the collapse to height 0 actually run.
        	StartCoroutine(GetHeight(() =>
        	{
        		IsOpen = true;
                Hide(false);	
        	}));
        }

        IEnumerator GetHeight(Action onComplete = null)
        {
        	// The first frame lets the ContentSizeFitter size the content. Switching the fitter
        	// off stops it from overriding later sizeDelta changes. The height is read only after
        	// a second frame.
        	yield return new WaitForEndOfFrame();
        	m_ContentSizeFitter.verticalFit = ContentSizeFitter.FitMode.Unconstrained;
        	yield return new WaitForEndOfFrame();
        	m_DropdownHeight = m_RectTransform.rect.height;
        	if (onComplete != null)
        	{
        		onComplete();
        	}
        }

        public void Show(bool animate)
        {
            if (IsOpen)
                return;
            IsOpen = true;
            var newSizeDelta = new Vector2(m_RectTransform.sizeDelta.x, m_DropdownHeight);
            SetSizeDelta(newSizeDelta, animate);
        }

        public void Hide(bool animate)
        {
            if (!IsOpen)
                return;
            IsOpen = false;
            var newSizeDelta = new Vector2(m_RectTransform.sizeDelta.x, 0);
            SetSizeDelta(newSizeDelta, animate);
        }

        void SetSizeDelta(Vector2 sizeDelta, bool animate)
        {
            if (animate) {
                // Killing running tweens stops a pending Show and Hide from fighting over
                // sizeDelta when they are called in quick succession.
                m_RectTransform.DOKill();
                m_RectTransform.DOSizeDelta(sizeDelta, 0.50f).SetEase(Ease.InOutExpo);
            }
            else
                m_RectTransform.sizeDelta = sizeDelta;
        }

        void OnAutoSpinDropdownItemPressed(int value)
        {
            Hide(animate: true);
        }
    }
}
