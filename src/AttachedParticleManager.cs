/*
 * Spawns particle prefabs from the attached resource folder as children of a given transform, then
 * drives their playback through the base class coroutines. Awake sets the resource path before
 * calling the base Awake, which loads and sorts the prefabs, so the order of those two steps
 * matters. Callers attach a system first, then play, loop or translate the system that is
 * returned.
 */
using UnityEngine;

/// <summary>
/// Attached particle manager.
/// </summary>
public class AttachedParticleManager : ParticleManager {
    
	private static AttachedParticleManager							instance;
	
	public static AttachedParticleManager							Instance				{ get { return instance; } }

    public override void Awake() {
		if ( instance == null ) {										instance				= this;					}
        
		RESOURCE_PATH													= "Prefabs/Particles/Attached";
        
        base.Awake();
    }

    public ParticleSystem AttachParticleSystem( AttachedParticleType type, Transform parent, int order = 0 ) {
        // The enum value indexes the prefab array that the base Awake sorted by name, so the enum
        // order must match the prefab names sorted case-insensitively.
        var ps															= (GameObject)Instantiate( PARTICLE_SYSTEM_PREFABS[(int)type] );
        ps.transform.parent												= parent;
        // Each unit of order offsets the system one unit along negative Z from its parent; for
        // example, order 2 places it at parent.position + (0, 0, -2).
        ps.transform.position											= parent.position + ( Vector3.forward * -order );

        return ps.GetComponent<ParticleSystem>();
    }

    public void PlayParticleSystem( ParticleSystem ps, System.Action onComplete = null ) {
        playOrLoop( ps, onComplete );
    }

    public void LoopParticleSystem( ParticleSystem ps, float ms, System.Action onComplete = null ) {
        StartCoroutine( particleLoopCoroutine( ps, ms, onComplete ) );
    }

    public void TranslateParticleSystem( ParticleSystem ps, Vector3 from, Vector3 to, float ms, System.Action onComplete = null ) {
        StartCoroutine( particleTranslateCoroutine( ps, from, to, ms, onComplete ) );
    }

}
