/*
 * Every frame, writes the current Photon room name and whether this client is master to the label,
 * or a fixed text when not in a room.
 */
using UnityEngine;

public class GUIRoomNameLabel : MonoBehaviour {
    UILabel label;
    
    public void Start() {
        label = GetComponent<UILabel>();
    }   

    string prev = null;
    public void Update() {
        if(PhotonNetwork.room != null) {
            label.text = PhotonNetwork.room.name + "(IS_MASTER: " + PhotonNetwork.isMasterClient + ")";
        } else {
            label.text = "NOT IN ANY ROOM";
        }
    }
}
