/*
 * Fills one row of the last-hand results table: avatar, name, rank, the player's cards, the
 * winning cards, the hand name and the chips won. For the avatar it looks for a friend whose
 * display name equals the player's name, and if that friend has a base64 avatar it decodes it into
 * a new sprite. Otherwise it uses the avatar PlayerManager returns for the player ID. Player ID 0
 * marks the local player, whose name shows as the localized word for "you" and whose rank is
 * tinted gold.
 */
using System;
using UnityEngine;
using TMPro;
using PokerApi;
using UnityEngine.UI;
using Facebook.Unity;

public class LastHandResult : MonoBehaviour
{
    [Header("Rank order in Hierarchy")]
    [SerializeField] private int _rankingSpot;

    [Space]
    [Header("Components")]
    [SerializeField] private Text _rankingSpotText;
    [SerializeField] private Image _avatar;
    [SerializeField] private Text _name;
    [SerializeField] private LastHandCardImage[] _handCards;
    [SerializeField] private LastHandCardImage[] _winningCards;
    [SerializeField] private Text _handRankingText;
    [SerializeField] private Text _chipsValueText;

    [Space]
    [SerializeField] private Image _line;

    // The friend's avatar made by the last refresh, let go of at the next one.
    private Sprite _friendAvatar;

    public void SetLineActive(bool state)
    {
        _line.gameObject.SetActive(state);
    }

    public void SetResultInfo(LastHandResultData handResultData, PokerGameData gameData)
    {
        if (Singleton<FriendManager>.Instance.GetPlayerFriendsList.Count > 0)
        {
            // Any friend that doesn't match sets the ID-based avatar, so the end result is that
            // avatar unless the loop breaks on a matching friend with an avatar string.
            for (int i = 0; i < Singleton<FriendManager>.Instance.GetPlayerFriendsList.Count; i++)
            {
                if (Singleton<FriendManager>.Instance.GetPlayerFriendsList[i].displayName == handResultData.playerName)
                {
                    var avatarB64 = Singleton<FriendManager>.Instance.GetPlayerFriendsList[i].avatarString;
                    if (!string.IsNullOrEmpty(avatarB64))
                    {
                        var avatarArray = Convert.FromBase64String(avatarB64);
                        // LoadImage resizes the texture to the decoded image, so the sprite rect
                        // below is taken from the width and height after loading, not from 200 by
                        // 200.
                        var image = new Texture2D(200, 200);
                        image.LoadImage(avatarArray);
                        image.Apply();
                        // Only sprites built here are stored in _friendAvatar, so the avatars from
                        // PlayerManager are never destroyed.
                        if (_friendAvatar != null)
                        {
                            Destroy(_friendAvatar.texture);
                            Destroy(_friendAvatar);
                        }
                        // A pivot of (0, 0) puts the sprite's origin at its bottom-left corner.
                        _avatar.sprite = _friendAvatar = Sprite.Create(image, new Rect(0.0f, 0.0f, image.width, image.height), new Vector2(0, 0));
                        break;
                    }
                    else
                    {
                        _avatar.sprite = PlayerManager.Instance.GetAvatar(handResultData.playerID);
                    }
                }
                else
                {
                    _avatar.sprite = PlayerManager.Instance.GetAvatar(handResultData.playerID);
                }
            }
        }
        else
        {
            _avatar.sprite = PlayerManager.Instance.GetAvatar(handResultData.playerID);
        }


        if(handResultData.playerID != 0)
        {
            _name.text = handResultData.playerName;
            _rankingSpotText.text = _rankingSpot.ToString();
        }
        else
        {
            _name.text = "<color=#EDC362>" + LanguageManager.GetText("YOU").ToUpper() + "</color>";
            _rankingSpotText.text  = "<color=#EDC362>" + _rankingSpot.ToString() + "</color>";
        }


        // The data's card arrays need at least as many entries as there are serialized card slots,
        // or indexing throws.
        for (int i = 0; i < _handCards.Length; i++)
        {
            _handCards[i].SetCardInfo(handResultData.handCards[i].Suit, handResultData.handCards[i].Value);
        }

        for (int i = 0; i < _winningCards.Length; i++)
        {
            _winningCards[i].SetCardInfo(handResultData.winningCards[i].Suit, handResultData.winningCards[i].Value);
        }

        // The hand value's string form is used as the localization key.
        _handRankingText.text = LanguageManager.GetText(handResultData.handValue.ToString());
        // A zero win shows a dash in a larger font (65); any other amount is shown in short number
        // form at size 47.
        if(handResultData.chipsWon == 0)
        {
            _chipsValueText.text = "-";
            _chipsValueText.fontSize = 65;
        }
        else
        {
            _chipsValueText.text = UITools.ShortFormatNumber(handResultData.chipsWon, true, 10000, 3);
            _chipsValueText.fontSize = 47;
        }
    }
}
