/*
 * Draws a label next to the cursor for the networked object under the pointer. It shows the view
 * ID, instantiation ID and prefix, plus whether the view belongs to the scene, to this client or
 * to another owner.
 */
using UnityEngine;

[RequireComponent(typeof(InputToEvent))]
public class PointedAtGameObjectInfo : MonoBehaviour
{
    void OnGUI()
    {
        if (InputToEvent.goPointedAt != null)
        {
            PhotonView pv = InputToEvent.goPointedAt.GetPhotonView();
            if (pv != null)
            {
                // GUI y grows downward while mouse y grows upward, so the label's y is
                // Screen.height minus the mouse y.
                GUI.Label(new Rect(Input.mousePosition.x + 5, Screen.height - Input.mousePosition.y - 15, 300, 30),
                    string.Format("ViewID {0} InstID {1} Lvl {2} {3}", pv.viewID, pv.instantiationId, pv.prefix, pv.isSceneView?"scene":pv.isMine?"mine":"owner: "+pv.ownerId));                
            }
        }
    }
}
