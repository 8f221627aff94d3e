/*
 * Carries the settings for one personal message: its type, a text key, an optional player, texts
 * and callbacks for two buttons, a city id, and callbacks for tapping the message and for closing
 * it. Only the type and key are required by the constructor. The right button comes before the
 * left in its parameters. Omitted texts become empty strings and omitted callbacks become null.
 */
using System;

public class PersonalMessageParams
{
    public PersonalMessageType  type;

    public string               messageKey;

    public NotoriousPlayer      notPlayer;

    public string               leftButtonText;
    public string               rightButtonText;

    public Action               leftButton;
    public Action               rightButton;   
    public string cityId;
    public Action               messageButton;
    public Action               closeButton;

    public PersonalMessageParams(PersonalMessageType _type, string _messageKey,
                                 NotoriousPlayer _notPlayer = null,
                                 string _rightButtonText = "", Action _rightButton = null,
                                 string _leftButtonText = "", Action _leftButton = null,
                                 string _cityId = "", Action _messageButton = null,
                                 Action _closeButton = null)
    {
        this.type               = _type;

        this.messageKey         = _messageKey;
        this.notPlayer          = _notPlayer;
        this.leftButtonText     = _leftButtonText;
        this.rightButtonText    = _rightButtonText;
        this.leftButton         = _leftButton;
        this.rightButton        = _rightButton;
        this.cityId             = _cityId;
        this.messageButton      = _messageButton;
        this.closeButton        = _closeButton;
    }
}
