/*
 * Shows one player's row in a poker ranking: stack, name (or the localised "YOU" with a
 * highlight), an optional position and an avatar. SetEntry refreshes the row; SetInactive reuses
 * it and then marks the player as busted.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PokerRankingEntry : MonoBehaviour {
    public CanvasGroup canvasGroup;
    public Text playerName;
    public Text playerPosition;
    public Text playerStack;
    public Image avatar;
    public Image playerHighlight;

    PokerPlayerInfo myPlayer;
    /// <summary>
    /// Set to 1 by SetEntry and to 0.5 by SetInactive.
    /// </summary>
    internal float targetAlpha = 1;
    // The friend's avatar made by the last rebuild, let go of at the next one.
    Sprite friendAvatar;

    public void SetEntry(PokerPlayerInfo info, int playerPosition = -1) {
        gameObject.SetActive(true);
        targetAlpha = 1;
        playerStack.text = UITools.ShortFormatNumber(info.Stack, true);

        // If this is the same non-human player as last time, only the stack is refreshed and the
        // name, position and avatar are kept. A human player is rebuilt in full every time.
        if(myPlayer == info) {
            if (!myPlayer.IsHuman) {
                return;
            }
        }

        myPlayer = info;

        if (info.IsHuman) {
            playerName.text = "<color=#499BDDFF>" + LanguageManager.GetText("YOU").ToUpper() + "</color>";
            playerHighlight.gameObject.SetActive(true);
        } else {
            playerName.text = info.Name;
            playerHighlight.gameObject.SetActive(false);
        }

        if (playerPosition != -1 && this.playerPosition != null) {
            this.playerPosition.text = playerPosition.ToString();
        }

        // Looks for the player among friends by display name. A match with a stored avatar is
        // decoded into a new sprite and ends the search; in every other case the row uses
        // PlayerManager's avatar.
        if(Singleton<FriendManager>.Instance.GetPlayerFriendsList.Count > 0) {
            for(int i = 0; i < Singleton<FriendManager>.Instance.GetPlayerFriendsList.Count; i++) {
                if(Singleton<FriendManager>.Instance.GetPlayerFriendsList[i].displayName == info.Name) {
                    var getAvatarString = Singleton<FriendManager>.Instance.GetPlayerFriendsList[i].avatarString;
                    if (!string.IsNullOrEmpty(getAvatarString)) {
                        byte[] imageData = Convert.FromBase64String(getAvatarString);
                        // LoadImage replaces the 200x200 starting size with the size of the
                        // decoded image.
                        var texture = new Texture2D(200, 200);
                        texture.LoadImage(imageData);
                        texture.Apply();
                        if (friendAvatar != null) {
                            Destroy(friendAvatar.texture);
                            Destroy(friendAvatar);
                        }
                        avatar.sprite = friendAvatar = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0f, 0f));
                        break;
                    } else {
                        avatar.sprite = PlayerManager.Instance.GetAvatar(info.PlayerId);
                    }
                } else {
                    avatar.sprite = PlayerManager.Instance.GetAvatar(info.PlayerId);
                }
            }
        } else {
            avatar.sprite = PlayerManager.Instance.GetAvatar(info.PlayerId);
        }
    }

    internal void SetInactive(PokerPlayerInfo info, int playerPosition = -1) {
        gameObject.SetActive(true);
        SetEntry(info, playerPosition);

        targetAlpha = 0.5f;
        // Replaces the stack text that SetEntry has just written.
        playerStack.text = LanguageManager.GetText("BUSTED");
    }
}
