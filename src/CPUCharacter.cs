/*
 * Base for computer-controlled opponents. After the shared animation update, and only in
 * post-match, it watches for the animation leaving DYING and reports either a resurrection or a
 * death to RoundManager. Once a resurrected character leaves DEAD, it restarts play. Opening the
 * wall hands control to the subclass's React, and a hit counts as a real kill unless a
 * resurrection is pending.
 */
using UnityEngine;

public abstract class CPUCharacter : Character {
	
	// Variables
	protected bool willResurrect;
	protected bool hasResurrected;
	protected bool missed;
	
	// Abstract
	public abstract void React();
	
	public override void Update() {
		base.Update();
		
		if(GameManager.Instance.IsPostMatch()) {
			if(hasChangedFromState(AnimState.DYING)) {
				if(willResurrect) {
					RoundManager.Instance.OnResurrection(this);
				}
				else {
					RoundManager.Instance.OnCharacterDeath(this);
				}
			}
			
			// hasResurrected is set only by Resurrect, so this restarts play only after a
			// resurrection.
			if(hasResurrected && hasChangedFromState(AnimState.DEAD)) {
				GameManager.Instance.Play();
				willResurrect = false;
			}
		}
	}
	
	public void SetWillResurrect(bool willResurrect) {
		this.willResurrect = willResurrect;
	}
	
	#region Character Overrides
	
	/// <summary>
	/// Shootable while idle, or when this character's reaction time is at least the shooter's, so a
	/// tie goes to the shooter.
	/// </summary>
	public override bool IsShootable(float reactionMs) {
		if(isInState(AnimState.IDLE)) {
			return true;
		}
		else if(this.reactionMs >= reactionMs) {
			return true;
		}
		
		return false;
	}
	
	public override void NotifyWallState (bool open) {
		base.NotifyWallState(open);
		
		if(open) {
			React();
		}
	}
	
	public override void Fire() {
		base.Fire();
		RoundManager.Instance.OnFire(this);
	}
	
	public override void Hit() {
		shake(0.35f, 400);
		
		// A pending resurrection shows a fake kill on the counter instead of incrementing the real
		// kill total.
		if(willResurrect) {
			GUIGame.Instance.FakeKillCounter();
		}
		else {
			PlayerMananger.Instance.IncrementKills(false);
		}
		
		base.Hit();
	}
	
	#endregion
	
	#region Callbacks
	
	public virtual void OnShotMiss(float reactionMs) {
		missed = true;
	}
	
	public virtual void Resurrect() {
		Idle();
		
		missed = false;
		reactionMs = 0;
		willResurrect = false;
		hasResurrected = true;
		playedDirt = false;
	}
	
	#endregion
}
