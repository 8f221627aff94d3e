/*
 * One auto-spin option. It stores an integer, shows it in a child Text and, when clicked, logs a
 * button event and raises the shared item-pressed event with that value.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace IxdeTo.PokerWorld.Slots.AutoSpin
{
    public class AutoSpinDropdownItem : MonoBehaviour
    {
        public int value { get; private set; }
        Text m_Text;

        void Awake()
        {
        	// SetValue writes to m_Text, so it relies on this lookup having already run.
        	m_Text = GetComponentInChildren<Text>();
        }

        void OnDestroy()
        {
        }

        public void SetValue(int value)
        {
            this.value = value;
            name = value.ToString();
            m_Text.text = value.ToString();
        }

        public void OnClick()
        {
            GameEvents.ButtonClicked("Slots_AutoSpin_"+value);
            // The delegate is null when nothing is subscribed, so it is invoked only after this
            // check.
            if (Events.OnAutoSpinDropdownItemPressed != null)
                Events.OnAutoSpinDropdownItemPressed(value);
        }
    }
}
