/*
 * Full-screen fade driven by one tween. FadeIn plays it forward and deactivates the fader when
 * done, while FadeOut activates it and plays it in reverse. Only one completion callback is kept,
 * so a new fade replaces the pending one.
 */
using UnityEngine;

public class GUIScreenFader : MonoBehaviour {
    public float FADE_MS;

    UITweener tweener;

    public void Start() {
        tweener = GetComponent<UITweener>();
        // FADE_MS is in milliseconds; for example, 500 gives a 0.5 s tween. The ms overloads
        // overwrite this duration for all later fades as well.
        tweener.duration = FADE_MS / 1000.0f;
        EventDelegate.Add(tweener.onFinished, OnTweenFinished);
    }

    System.Action onFaded = null;
    bool fadedIn = false;
    public void FadeIn(System.Action onFaded = null) {
        fadedIn = true;
        this.onFaded = onFaded;
        tweener.PlayForward();
    }
    public void FadeOut(System.Action onFaded = null) {
        fadedIn = false;
        this.onFaded = onFaded;

        gameObject.SetActive(true);
        tweener.PlayReverse();
    }
    public void FadeIn(float ms, System.Action onFaded = null) {
        tweener.duration = ms / 1000.0f;
        FadeIn(onFaded);
    }
    public void FadeOut(float ms, System.Action onFaded = null) {
        tweener.duration = ms / 1000.0f;
        FadeOut(onFaded);
    }

    public void OnTweenFinished() {
        if(onFaded != null) {
            onFaded();
        }
        if(fadedIn) {
            gameObject.SetActive(false);
        }
    }
}
