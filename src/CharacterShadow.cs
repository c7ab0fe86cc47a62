/*
 * Pins the object's height to 0.01 above the root's height at Start, every frame, while x and z
 * follow normally.
 */
using UnityEngine;

public class CharacterShadow : MonoBehaviour {
	
	// Private variables
	private float fixedY;
	private Transform rootTr;
	
	
	
	public void Start () {
		rootTr = transform;
		
		fixedY = transform.root.position.y + 0.01f;
		rootTr.position = new Vector3(rootTr.position.x, fixedY, rootTr.position.z);
	}
	
	public void Update () {
		rootTr.position = new Vector3(rootTr.position.x, fixedY, rootTr.position.z);
	}
}
