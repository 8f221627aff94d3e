/*
 * Cycles the poker game speed, shown as "1x" to "3x", and keeps the label in step with settings
 * changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class PokerSpeedButton : MonoBehaviour {

    public Text buttonText;
    private int currentSpeed = 1;
    private int maxSpeed = 3;

    // Start is called before the first frame update
    void Start() {
        currentSpeed = (int)PokerController.Instance.GetSpeed();
        buttonText.text = currentSpeed + "x";

        GameEvents.OnSettingsUpdated += OnSettingsUpdated;
    }

    private void OnDestroy() {
        GameEvents.OnSettingsUpdated -= OnSettingsUpdated;
    }

    /// <summary>
    /// Each click steps from 1 to 2 to 3 and back to 1, then passes the new speed to
    /// PokerController with true.
    /// </summary>
    public void UpdateSpeed() {
        currentSpeed++;
        if (currentSpeed > maxSpeed)
            currentSpeed = 1;

        buttonText.text = currentSpeed + "x";
        PokerController.Instance.SetSpeed(currentSpeed, true);
    }

    /// <summary>
    /// Takes the speed from the settings and passes it to SetSpeed with false.
    /// </summary>
    private void OnSettingsUpdated(SettingsData data) {
        currentSpeed = data.pokerSpeed;
        buttonText.text = data.pokerSpeed + "x";
        PokerController.Instance.SetSpeed(data.pokerSpeed, false);
    }
}
