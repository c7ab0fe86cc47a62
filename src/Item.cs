using UnityEngine;
using System.Collections;

public abstract class Item : MonoBehaviour {

	public float REACTION_MS_MAX_UPPER;
	public float REACTION_MS_MAX_LOWER;
	public float REACTION_MS_MIN_UPPER;
	public float REACTION_MS_MIN_LOWER;
	
	protected enum State { IDLE, HIT, DISAPPEARING, DYING }
	protected enum ParticleType { Hit, MAX }
	
	protected State state;
	
	protected Transform rootTr;
	
	protected bool shaking;
	protected float shakeDurationMs;
	protected float shakeIntensity;
	protected float shakeMsElapsed;
	protected Vector3 origPosition;
	
	// Particles
	protected ParticleSystem[] effects;
	
	// Initialize the item.
	public void Init () {
		rootTr = transform;
		
		state = State.IDLE;
		
		origPosition = rootTr.position;

		// Attached particles
		effects = new ParticleSystem[(int)ParticleType.MAX];
		Transform effectPoint = transform.FindChild("HitPoint");
		effects[(int)ParticleType.Hit] = AttachedParticleManager.Instance.AttachParticleSystem(AttachedParticleType.ItemHit, effectPoint, 0);
	}
	
	// Update
	public virtual void Update () {
		if (shaking) {
			shakeMsElapsed += SceneManager.DtMs;
			
			float t = shakeMsElapsed/shakeDurationMs;
			float intensity = 1.0f - t;
			
			float xOffset = Random.Range(-1.0f, 1.0f);
			float yOffset = Random.Range(-1.0f, 1.0f);
			float zOffset = Random.Range(-1.0f, 1.0f);
			
			float move = shakeIntensity*intensity;
			xOffset *= move * (1.0f - rootTr.forward.x);
			yOffset *= move * (1.0f - rootTr.forward.y);
			zOffset *= move * (1.0f - rootTr.forward.z);
			
			rootTr.position = new Vector3(origPosition.x+xOffset, origPosition.y+yOffset, origPosition.z+zOffset);
				
			if (shakeMsElapsed >= shakeDurationMs) {
				rootTr.position = origPosition;
				shaking = false;
			}
		}
	}
	
	// Destroy the item.
	public void Destroy () {
		RoundManager.Instance.RemoveItem(this);
		Destroy(gameObject);
	}
	
	protected void changeState (State state) {
		ConsoleLogger.Log(name + ": " + this.state + " -> " + state);
		this.state = state;
	}
	
	protected bool isInState (State state) {
		return this.state == state;
	}
	
	// Being hit by the player.
	public virtual void Hit () {
		changeState(State.HIT);

		AttachedParticleManager.Instance.PlayParticleSystem(effects[(int)ParticleType.Hit], Die);

		shake(0.35f, 400);
	}
	
	// Virtual, dying and disappearing will need different behavior when finished.
	public virtual void Die () {	
		changeState(State.DYING);
		
		RoundManager.Instance.OnItemDeath(this);
	}
	
	// Virtual, dying and disappearing will need different behavior when finished.
	public virtual void Disappear () {
		changeState(State.DISAPPEARING);

		RoundManager.Instance.OnItemDisappear(this);
	}
	
	// The base only checks for IDLE state, but derived versions can have more requirements.
	public virtual bool IsShootable (float reactionMs) {
		if (isInState(State.IDLE)) {
			return true;
		}
		
		return false;
	}
	
	// Called by the wall.
	public virtual void NotifyWallState (bool open) {
		if (open) {
			React();
		}
	}
	
	// Called when the wall opens; does nothing unless overridden.
	public virtual void React () {
	}
	
	IEnumerator reactCoroutine (float ms) {
		float t = 0.0f;
		while (t < ms) {
			t += SceneManager.DtMs;
			
			// Check if the scene is game over first
			if (!GameManager.Instance.IsUpdatable() || !isInState(State.IDLE)) {
				yield break;
			}
			
			yield return null;
		}
		
		if (!GameManager.Instance.IsUpdatable() || !isInState(State.IDLE)) {
			yield break;
		}
		
		Disappear();
	}
	
	// Shake the item
	protected void shake (float intensity, int ms) {
		shaking = true;
		shakeDurationMs = ms;
		shakeIntensity = intensity;
		shakeMsElapsed = 0.0f;
	}
}
