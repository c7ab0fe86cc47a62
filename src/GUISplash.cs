/*
 * Singleton wrapper around a child screen fader for the splash screen. Init must find the fader
 * before any fade call. The overloads pass through either the fader's default duration or an
 * explicit one, with an optional completion callback.
 */
using UnityEngine;

public class GUISplash : MonoBehaviour {

    private GUIScreenFader											screenFader;
    
	private static GUISplash									instance;

	public static GUISplash										Instance					{ get { return instance; } }

	public void Awake() {
		// Only the first instance becomes the singleton.
		if ( !instance ) {									instance					= this;					}
	}

    public void Init() {
        screenFader														= transform.FindChild( "ScreenFader" ).GetComponent<GUIScreenFader>();
    }

    public void FadeIn( System.Action onComplete = null ) {
        screenFader.FadeIn( onComplete );
    }

    public void FadeOut( System.Action onComplete = null ) {
        screenFader.FadeOut( onComplete );
    }

    public void FadeIn( float ms, System.Action onComplete = null ) {
        screenFader.FadeIn( ms, onComplete );
    }

    public void FadeOut( float ms, System.Action onComplete = null ) {
        screenFader.FadeOut( ms, onComplete );
    }

}
