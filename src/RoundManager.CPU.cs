using UnityEngine;

public partial class RoundManager : MonoBehaviour {

	// Attach the CPU behaviour for the type and place it at the rival's spot.
	private Character attachCPUFromType (CPUType cpuType, ref GameObject characterObject, ref Vector3 spawnPosition, ref Quaternion spawnRotation) {
		spawnPosition = new Vector3(0.0f, 0.0f, -5.0f);
		spawnRotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, 0.0f));

		switch (cpuType) {
		case CPUType.SHIELD:
			return characterObject.AddComponent<CPUShield>();
		default:
			return characterObject.AddComponent<CPUStandard>();
		}
	}
}
