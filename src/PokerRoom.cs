/*
 * Chooses the room art for the current match spot. On Start, the spot type from MatchManager is
 * mapped to a PokerRoomType. Assigning RoomType hides every background, table and backdrop, then
 * turns on only the set for that type.
 */
using UnityEngine;

public class PokerRoom : MonoBehaviour {

    public enum PokerRoomType { Normal, Main, Notorious, DailyChallenge }

    /// <summary>
    /// Element 0 serves Normal and Main rooms, element 1 Notorious and element 2 DailyChallenge.
    /// </summary>
    [SerializeField] private GameObject[] _backgrounds;
    /// <summary>
    /// One table per room type in enum order: 0 Normal, 1 Main, 2 Notorious, 3 DailyChallenge.
    /// </summary>
    [SerializeField] private GameObject[] _tables;
    /// <summary>
    /// Backdrops are indexed by the spot's clusterId minus one and are used only by Normal and Main
    /// rooms.
    /// </summary>
    [Space]
    [SerializeField] private GameObject[] _backdrops;

    private PokerRoomType _roomType;

    public PokerRoomType RoomType {
        get {
            return _roomType;
        }
        // Every assignment rebuilds the visible room, even when the value is unchanged.
        set {
            _roomType = value;
            HideAllRooms();
            EnableRoom();
        }
    }

    private void Start() {
        SetPokerRoomType();
    }

    private void SetPokerRoomType() {
        switch(Singleton<MatchManager>.Instance.CurrentSpot.spotType) {
            case SpotType.Normal:
                RoomType = PokerRoomType.Normal;
                break;
            case SpotType.NotoriousSpot:
                RoomType = PokerRoomType.Notorious;
                break;
            case SpotType.MainSpot:
                RoomType = PokerRoomType.Main;
                break;
            case SpotType.DailyChallengeSpot:
                RoomType = PokerRoomType.DailyChallenge;
                break;
            // Any other spot type shows the Normal room.
            default:
                RoomType = PokerRoomType.Normal;
                break;
        }
    }

    private void HideAllRooms() {
        foreach(var item in _backgrounds) {
            item.gameObject.SetActive(false);
        }
        foreach(var item in _tables) {
            item.SetActive(false);
        }
        foreach(var item in _backdrops) {
            item.SetActive(false);
        }
    }

    private void EnableRoom() {
        switch(_roomType) {
            case PokerRoomType.Normal:
                _backgrounds[0].gameObject.SetActive(true);
                _tables[0].SetActive(true);
                // A clusterId of 1 selects _backdrops[0], and a clusterId of 2 selects
                // _backdrops[1].
                _backdrops[(int)Singleton<MatchManager>.Instance.CurrentSpot.clusterId - 1].SetActive(true);
                break;
            case PokerRoomType.Main:
                _backgrounds[0].gameObject.SetActive(true);
                _tables[1].SetActive(true);
                _backdrops[(int)Singleton<MatchManager>.Instance.CurrentSpot.clusterId - 1].SetActive(true);
                break;
            case PokerRoomType.Notorious:
                _backgrounds[1].gameObject.SetActive(true);
                _tables[2].SetActive(true);
                break;
            case PokerRoomType.DailyChallenge:
                _backgrounds[2].gameObject.SetActive(true);
                _tables[3].SetActive(true);
                break;
        }
    }


}
