/*
 * The local player's character. While the wall is open, a reaction timer counts up, and a touch
 * while idle shoots. Shooting stops the timer and may defer to the network round logic. In
 * post-match, leaving DYING reports a death and leaving RECOVERING starts the next round.
 */
using UnityEngine;

public class PlayerCharacter : Character {
	
	// Private variables
	private bool countingReactionMs;
	
	
	
	public override void Update () {
		base.Update ();
		
		if(GameManager.Instance.IsPostMatch()) {
			if(hasChangedFromState(AnimState.DYING)) {
				RoundManager.Instance.OnCharacterDeath(this);
			}
			else if(hasChangedFromState(AnimState.RECOVERING)) {
				playedDirt = false;
				RoundManager.Instance.NextRound();
			}
			
			// Post-match frames skip input and the reaction timer.
			return;
		}
		if(!GameManager.Instance.IsUpdatable()) {
			return;
		}
		
		if(countingReactionMs) {
			reactionMs += SceneManager.DtMs;
		}
		if(TouchManager.Instance.Pressed && isInState(AnimState.IDLE)) {
			Shoot();
		}
	}
	
	#region Character Overrides
	
	public override void Reset() {
		countingReactionMs = false;
		
		base.Reset();
	}
	
	public override bool IsShootable(float reactionMs) {
		if(isInState(AnimState.IDLE)) {
			return true;
		}
		else if(this.reactionMs > reactionMs) {
			return true;
		}
		
		return false;
	}
	
	public override void NotifyWallState (bool open) {
		base.NotifyWallState(open);
		
		countingReactionMs = open;
	}
	
	public override void Shoot () {
		// The first shot after timing starts stops the timer. If the wall is open and
		// OnPlayerShootNetwork returns true, the local shot animation is skipped.
		if(countingReactionMs) {
			countingReactionMs = false;
			
			if(WallManager.Instance.IsOpen() && RoundManager.Instance.OnPlayerShootNetwork()) {
				return;
			}
		}
		
		base.Shoot ();
	}
	
	public override void Fire() {
		base.Fire();
		
		// Shots fired while the wall is closed are not reported to RoundManager.
		if(WallManager.Instance.IsOpen()) {
			RoundManager.Instance.OnFire(this);
		}
	}
	
	public override void Hit () {
		PlayerMananger.Instance.DecrementHealth(1);
		shake(0.2f, 400);
		ViewManager.Instance.ShakeCamera(0.3f, 400);
		
		base.Hit ();
	}
	
	#endregion
	
	#region Custom
	
	/// <summary>
	/// Restarts the reaction timer from 0.
	/// </summary>
	public void NotifyCPUTargetable () {
		reactionMs = 0;
		countingReactionMs = true;
	}
	
	#endregion
}
