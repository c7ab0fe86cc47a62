/*
 * Reserves a network view ID on one client and sends it in a buffered RPC, so every client,
 * including later joiners, spawns the same prefab 5 units above the last input hit point under
 * that ID. Each copy is set to be removed through its own destroy RPC.
 */
using UnityEngine;

[RequireComponent(typeof(PhotonView))]
public class ManualPhotonViewAllocator : MonoBehaviour
{
    public GameObject Prefab;
    
    
    public void AllocateManualPhotonView()
    {
        PhotonView view = gameObject.GetPhotonView();
        if (view == null)
        {
            Debug.LogError("Can't do manual instantiation without PhotonView component.");
            return;
        }

        int id = PhotonNetwork.AllocateViewID();
        view.RPC("InstantiateRpc", PhotonTargets.AllBuffered, id);
    }

    [RPC]
    public void InstantiateRpc(int viewID)
    {
        GameObject newGo = Instantiate(Prefab, InputToEvent.inputHitPos + new Vector3(0, 5, 0), Quaternion.identity) as GameObject;
        // Every client gives its copy the same ID, so RPCs sent to this view reach the matching
        // copy on all clients.
        newGo.GetPhotonView().viewID = viewID;

        OnClickDestroy onClickD = newGo.GetComponent<OnClickDestroy>();
        onClickD.DestroyByRpc = true;
    }
}
