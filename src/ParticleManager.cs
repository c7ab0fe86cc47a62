/*
 * Base class for particle managers. Awake loads every prefab under RESOURCE_PATH and sorts them by
 * name so subclasses can index them with an enum; subclasses must set RESOURCE_PATH before the
 * base Awake runs. Each playback coroutine plays the system and waits a span of scene time. It
 * then cleans up according to ROOT_TYPE, clearing and stopping attached systems for reuse and
 * destroying the others, and finally runs the optional callback.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;

/// <summary>
/// Particle manager.
/// </summary>
public abstract class ParticleManager : MonoBehaviour {

    public class AlphabeticGameObjectSorter : IComparer<GameObject>{
        public int Compare( GameObject x, GameObject y ) {
            // The comparison ignores case, so "Spark" and "spark" sort alike and the prefab
            // indices do not depend on letter case.
            return new CaseInsensitiveComparer().Compare( x.name, y.name );
        }
    }

    public enum ParticleRootType { WORLD, ATTACHED }
    public ParticleRootType											ROOT_TYPE;

    protected string												RESOURCE_PATH;
    protected GameObject[]											PARTICLE_SYSTEM_PREFABS;

    public virtual void Awake() {
        PARTICLE_SYSTEM_PREFABS										= Resources.LoadAll<GameObject>( RESOURCE_PATH );
        System.Array.Sort( PARTICLE_SYSTEM_PREFABS, new AlphabeticGameObjectSorter() );
    }

    protected void playOrLoop( ParticleSystem ps, System.Action onComplete = null ) {
        // Looping systems just play, with no timer and no callback; only one-shot systems get
        // cleanup and onComplete.
        if ( ps.loop ) {
            ps.Play();
        }
        else {
            StartCoroutine( particlePlayCoroutine( ps, onComplete ) );
        }
    }

    public void StopParticleSystem( ParticleSystem ps ) {
        if ( ROOT_TYPE == ParticleRootType.ATTACHED ) {
            ps.Clear();
            ps.Stop();
        }
        else {
            Destroy( ps.gameObject );
        }
    }

    protected IEnumerator particlePlayCoroutine( ParticleSystem ps, System.Action onComplete = null ) {

        ps.Play();

        var t															= 0.0f;
        // Waits one start lifetime; a lifetime of 1.5 s waits 1500 ms of RtDtMs time.
        var ms															= ps.startLifetime * 1000.0f;

        while ( t < ms ) {
            t															+= SceneManager.RtDtMs;
            yield return null;
        }

        if ( ROOT_TYPE == ParticleRootType.ATTACHED ) {
            // The null check covers a system destroyed during the wait, such as along with its
            // parent.
            if ( ps != null ) {
                ps.Clear();
                ps.Stop();
            }
	    }
	    else {
	        Destroy( ps.gameObject );
	    }

        if ( onComplete != null ) {
            onComplete();
        }
    }

    protected IEnumerator particleLoopCoroutine( ParticleSystem ps, float ms, System.Action onComplete = null ) {

        ps.Play();

        var t															= 0.0f;
        while ( t < ms ) {
            // This wait counts SceneManager.DtMs, whereas particlePlayCoroutine counts RtDtMs.
            t                                                           += SceneManager.DtMs;
            yield return null;
        }

        if ( ROOT_TYPE == ParticleRootType.ATTACHED ) {
            ps.Clear();
            ps.Stop();
        }
        else {
            Destroy( ps.gameObject );
        }

        if ( onComplete != null ) {
            onComplete();
        }
    }

    protected IEnumerator particleTranslateCoroutine( ParticleSystem ps, Vector3 from, Vector3 to, float ms, System.Action onComplete = null ) {

        ps.Play();

        var t															= 0.0f;
        while ( t < 1.0f ) {
            t                                                           += SceneManager.DtMs / ms;
    	    // Squaring t eases the motion in: at half the time, the system has moved a quarter of
    	    // the way.
    	    ps.transform.position										= Vector3.Lerp( from, to, t * t );
            yield return null;
        }

        if ( ROOT_TYPE == ParticleRootType.ATTACHED ) {
            ps.Clear();
            ps.Stop();
        }
        else {
            Destroy( ps.gameObject );
        }

        if ( onComplete != null ) {
            onComplete();
        }
    }

}
