/*
 * Base for camera image effects: it turns itself off when the device or its shader cannot run it,
 * otherwise builds a hidden, unsaved material on first access and destroys it on disable.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
[AddComponentMenu("")]  // Hide in menu
public class ImageEffectBase : MonoBehaviour {
	/// Provides a shader property that is set in the inspector
	/// and a material instantiated from the shader
	public Shader shader;

	private Material m_Material;

	protected virtual void Start()
	{
		// Disable if we don't support image effects
		if (!SystemInfo.supportsImageEffects) {
			enabled = false;
			return;
		}

		// Disable the image effect if the shader can't
		// run on the users graphics card
		if (!shader || !shader.isSupported)
			enabled = false;
	}

	protected Material material {
		get {
			// Unity treats a destroyed material as null, so access after OnDisable builds a new
			// one.
			if (m_Material == null) {
				m_Material = new Material(shader);
				m_Material.hideFlags = HideFlags.HideAndDontSave;
			}
			return m_Material;
		}
	}

	protected virtual void OnDisable() {
		if(m_Material) {
			DestroyImmediate(m_Material);
		}
	}
}
