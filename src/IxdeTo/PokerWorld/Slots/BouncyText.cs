/*
 * Gives a Text a squash-and-return animation. Bounce tweens the scale uniformly down to m_InScale,
 * and when that finishes, back to m_OutScale, each step with its own ease and duration. With the
 * defaults, the text shrinks to 0.8 over 0.2 seconds, then returns to 1 over 0.2 seconds.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace IxdeTo.PokerWorld.Slots
{
    // Expects this script to be attached to a gameobject a child of the button
    [RequireComponent(typeof(Text))]
    public class BouncyText : MonoBehaviour
    {
        Text m_Text;
        Button m_Button;

        [Range(0f, 1f)]
        [SerializeField]
        float m_InScale = 0.8f;
        [SerializeField]
        Ease m_InEasing = Ease.InExpo;
        [SerializeField]
        float m_InEaseSpeed = 0.2f;

        [Space]
        [Range(0f, 1f)]
        [SerializeField]
        float m_OutScale = 1;
        [SerializeField]
        Ease m_OutEasing = Ease.OutBack;
        [SerializeField]
        float m_OutEaseSpeed = 0.2f;

        void Awake()
        {
            m_Text = GetComponent<Text>();
            // GetComponentInParent searches this object first and then its ancestors.
            m_Button = GetComponentInParent<Button>();
        }

        public void Bounce()
        {
            m_Text.transform.DOScale(m_InScale, m_InEaseSpeed).SetEase(m_InEasing).OnComplete(() =>
            {
                m_Text.transform.DOScale(m_OutScale, m_OutEaseSpeed).SetEase(m_OutEasing);
            });
        }

        /// <summary>
        /// Reports whether the button found in Awake currently accepts input.
        /// </summary>
        bool CanAnimate()
        {
            return m_Button.interactable;
        }
    }
}
