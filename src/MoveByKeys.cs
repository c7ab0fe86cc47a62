/*
 * Moves the object across the ground plane with W, A, S and D at speed units per second, scaled by
 * frame time, and only on the client that owns its network view.
 */
using UnityEngine;

[RequireComponent(typeof(PhotonView))]
public class MoveByKeys : Photon.MonoBehaviour
{
    public float speed = 10.0f;

    void Update()
    {
        if (Input.GetKey(KeyCode.A))
        {
            transform.position += Vector3.left * (speed * Time.deltaTime);
        }
        if (Input.GetKey(KeyCode.D))
        {
            transform.position += Vector3.right * (speed * Time.deltaTime);
        }

        if (Input.GetKey(KeyCode.W))
        {
            transform.position += Vector3.forward * (speed * Time.deltaTime);
        }
        if (Input.GetKey(KeyCode.S))
        {
            transform.position += Vector3.back * (speed * Time.deltaTime);
        }
    }

    void Start()
    {
        // Turning the component off stops Update, so keys pressed on a non-owning client never
        // move this copy.
        enabled = photonView.isMine;
    }
}
