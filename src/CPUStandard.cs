/*
 * A CPU opponent without a shield. React draws a fire delay from the kill-count reaction range,
 * then counts it down each frame in milliseconds, stores the elapsed time in reactionMs and shoots
 * when the delay runs out. Leaving the idle state, or the game no longer being updatable, cancels
 * the shot.
 */
using System.Collections;
using UnityEngine;

public class CPUStandard : CPUCharacter
{

    public override void React()
    {
        float min = 0;
        float max = 0;
        CPUReactionLevels.GetReactionTimes(PlayerMananger.Instance.TotalKills, ref min, ref max);
        float totalMs = UnityEngine.Random.Range(min, max);
        StartCoroutine(reactCoroutine(totalMs));
    }

    IEnumerator reactCoroutine(float ms)
    {
        float t = 0;
        while (t < ms)
        {
            t += SceneManager.DtMs;
            if (!GameManager.Instance.IsUpdatable() || !isInState(AnimState.IDLE))
            {
                yield break;
            }
            reactionMs = t;
            yield return null;
        }
        if (!GameManager.Instance.IsUpdatable() || !isInState(AnimState.IDLE))
        {
            yield break;
        }
        // Set to exactly ms, because the last frame step can overshoot it.
        reactionMs = ms;
        Shoot();
    }
}
