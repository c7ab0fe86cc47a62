/*
 * The remote opponent, which shoots from a reaction time received through SetReactionMs instead of
 * local input. If the time arrives while the wall is open, it shoots at once or after the
 * remaining difference; if it arrives earlier, the wall opening starts the timer. Each hit on it
 * gives the local player a kill and one health. In post-match, leaving DYING reports a death.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NetworkedCharacter : Character {
	
	// Private variables
	private bool reactionMsSet;
	
	
	
	// Main Methods
	public override void Update() {
		base.Update();
		
		if(GameManager.Instance.IsPostMatch() && hasChangedFromState(AnimState.DYING)) {
			RoundManager.Instance.OnCharacterDeath(this);
		}
	}
	
	#region Character Overrides

	public override bool IsShootable(float reactionMs) {
		if(isInState(AnimState.IDLE)) {
			return true;
		}
		else if(this.reactionMs >= reactionMs) {
			return true;
		}
		
		return false;
	}
	
	#endregion
	
	#region Custom
	
	public void SetReactionMs(float reactionMs, bool process) {
		// Without process, the value is only stored: nothing is scheduled and reactionMsSet is not
		// set.
		if(!process) {
			this.reactionMs = reactionMs;
			return;
		}
		// Only the first processed value counts; nothing in this class sets reactionMsSet back to
		// false.
		if(!reactionMsSet) {
			this.reactionMs = reactionMs;
			reactionMsSet = true;
			
			if(WallManager.Instance.IsOpen()) {
				float curMs = WallManager.Instance.MsElapsed();
				
				if(curMs >= reactionMs) {
					Shoot();
				}
				else {
					// For example, with reactionMs 300 and the wall open for 120 ms, the shot
					// follows after 180 ms.
					float diff = reactionMs - curMs;
					StartCoroutine(reactCoroutine(diff));
				}
			}
		}
	}

	public override void NotifyWallState(bool open) {
		// The base call resets reactionMs to 0, so it is skipped once a received value must be
		// kept.
		if(!reactionMsSet) {
			base.NotifyWallState(open);
		}
		
		if(open) {
			if(reactionMsSet) {
				StartCoroutine(reactCoroutine(reactionMs));
			}
		}
	}

	public override void Fire () {
		base.Fire ();
		RoundManager.Instance.OnFire(this);
	}
	
	public override void Hit () {
		shake(0.35f, 400);
		PlayerMananger.Instance.IncrementKills(true);
		PlayerMananger.Instance.IncrementHealth(1);
		
		base.Hit ();
	}
	
	#endregion
	
	private IEnumerator reactCoroutine(float ms) {
		float t = 0;
		while(t < ms) {
			t += SceneManager.DtMs;
			// Abandons the shot if play stops or the character leaves IDLE while waiting; this is
			// checked again after the wait.
			if(!GameManager.Instance.IsUpdatable() || !isInState(AnimState.IDLE)) {
				yield break;
			}
			
			yield return null;
		}
		if(!GameManager.Instance.IsUpdatable() || !isInState(AnimState.IDLE)) {
			yield break;
		}
		
		Shoot();
	}
}
