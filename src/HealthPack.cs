/*
 * Item that adds one health when hit and can be shot only while idle.
 */
using UnityEngine;

public class HealthPack : Item {
	
	public override void Hit () {
		base.Hit ();
		PlayerMananger.Instance.IncrementHealth(1);
	}
	
	#region Item Overrides
	public override bool IsShootable(float reactionMs) {
		if(isInState(State.IDLE)) {
			return true;
		}
		
		return false;
	}
	#endregion
}
