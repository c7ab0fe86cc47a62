/*
 * On click, removes the networked object with PhotonNetwork.Destroy, or, when DestroyByRpc is set,
 * with a buffered RPC that destroys every copy and releases its manually allocated view ID.
 */
using UnityEngine;

[RequireComponent(typeof(PhotonView))]
public class OnClickDestroy : Photon.MonoBehaviour
{
    public bool DestroyByRpc;
    
	void OnClick()
    {
        if (!DestroyByRpc)
        {
            PhotonNetwork.Destroy(gameObject);
        }
        else
        {
            photonView.RPC("DestroyRpc", PhotonTargets.AllBuffered);
        }        
    }

    [RPC]
    public void DestroyRpc()
    {
        Destroy(gameObject);
        PhotonNetwork.UnAllocateViewID(photonView.viewID);
    }
}
