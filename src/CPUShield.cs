/*
 * A CPU opponent that starts behind a raised shield and can be shot only after lowering it. React
 * waits a random time from the shield block range, then lowers the shield, tells RoundManager the
 * CPU is targetable, goes idle and waits a reaction time scaled by kill count before shooting. A
 * shot fired while the shield is up counts as a miss and plays a shake followed by a deflect
 * effect. reactionMs holds how long the CPU has been ready to fire, and IsShootable compares the
 * player's time against it.
 */
using System;
using System.Collections;
using UnityEngine;

public class CPUShield : CPUCharacter
{
    /// <summary>
    /// False from Init and Resurrect until the block wait ends; while it is false, no shot can
    /// land.
    /// </summary>
    private bool loweredShield;
    // Use this for initialization
    public override void Init()
    {
        base.Init();
        // The deflect particles are attached once here and replayed by Deflect.
        effects[(int)ParticleType.Deflect] = AttachedParticleManager.Instance.AttachParticleSystem(AttachedParticleType.Deflect, hitPoint);
        Block();
    }

    public override bool IsShootable(float reactionMs)
    {
        if (!loweredShield)
        {
            return false;
        }
        if (isInState(AnimState.IDLE))
        {
            return true;
        } 
        // While counting down, the CPU is hit only if the player's time does not exceed its
        // elapsed time. Example: CPU at 180 ms and player at 150 ms gives true.
        return this.reactionMs >= reactionMs;
    }

    public override void OnShotMiss(float reactionMs)
    {
        base.OnShotMiss(reactionMs);
        //prevent near registration, if blocker blocked then shot simultaneously, consider that shot is missed
        this.reactionMs = reactionMs - 1;
        if (!loweredShield)
        {
            // Only a shot against the raised shield plays the hit and deflect effects.
            ShieldHit();
        }
    }

    public override void ShieldHit()
    {
        base.ShieldHit();
        shake(0.2f, 80, Deflect);
    }

    public override void Deflect()
    {
        base.Deflect();
        AttachedParticleManager.Instance.PlayParticleSystem(effects[(int)ParticleType.Deflect]);
    }

    public override void React()
    {
        float totalMs = UnityEngine.Random.Range(CPUReactionLevels.SHIELD_BLOCK_MS_MIN, CPUReactionLevels.SHIELD_BLOCK_MS_MAX);
        StartCoroutine(blockCoroutine(totalMs));
    }

    IEnumerator blockCoroutine(float ms)
    {
        float t = 0;
        while (t < ms)
        {
            t += SceneManager.DtMs;
            // The wait is cancelled if the game stops updating or the shield is being hit, which
            // leaves the shield raised.
            if (!GameManager.Instance.IsUpdatable() || isInState(AnimState.DEFLECTING) || isInState(AnimState.SHIELD_HIT))
            {
                yield break;
            }
            yield return null;
        }

        if (!GameManager.Instance.IsUpdatable() || isInState(AnimState.DEFLECTING) || isInState(AnimState.SHIELD_HIT))
        {
            yield break;
        }
        loweredShield = true;

        RoundManager.Instance.NotifyCPUTargetable();

        Idle();
        float shootMs = 0;
        // After a miss, shootMs stays 0, so the CPU fires on the next frame without a countdown.
        if (!missed)
        {
            float min = 0;
            float max = 0;
            CPUReactionLevels.GetReactionTimes(PlayerMananger.Instance.TotalKills, ref min, ref max);
            shootMs = UnityEngine.Random.Range(min, max);
        } 

        StartCoroutine(shootCoroutine(shootMs));
    }

    IEnumerator shootCoroutine(float ms)
    {
        float t = 0;
        while (t < ms)
        {
            t += SceneManager.DtMs;
            if (!GameManager.Instance.IsUpdatable())
            {
                yield break;
            }
            // Updated every frame so IsShootable can compare the player's reaction with how long
            // the CPU has been ready.
            reactionMs = t;
            yield return null;
        }
        if (!GameManager.Instance.IsUpdatable())
        {
            yield break;
        }
        // Set to exactly ms, because the last step can overshoot it.
        reactionMs = ms;
        Shoot();
    }

    /// <summary>
    /// Returns to the starting state, with the shield raised and the per-round flags cleared.
    /// </summary>
    public override void Resurrect()
    {
        Block();
        loweredShield = false;
        missed = false;
        reactionMs = 0;
        willResurrect = false;
		hasResurrected = true;
		playedDirt = false;
    }
}
