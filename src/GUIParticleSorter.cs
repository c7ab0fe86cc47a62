using UnityEngine;

/// <summary>
/// GUI particle sorter.
/// </summary>
public class GUIParticleSorter : MonoBehaviour {

    public void Start() {
        particleSystem.renderer.material.renderQueue		= 3010;
    }

}
