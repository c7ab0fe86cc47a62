/*
 * Drives a character through the Animator integer parameter "State". changeAnimationState writes a
 * nonzero request. updateAnimationState reads the animator's current or next layer-0 state back
 * through name hashes each frame. resetForTransition clears the parameter to 0 once the animator
 * has reached the requested state. Init must run before Update, because Update uses the animator
 * and the transforms that Init finds. Subclasses decide shootability and react to hits, and the
 * base class also runs a decaying positional shake.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;

public abstract class Character : MonoBehaviour {
	
	// Enums
	protected enum AnimState {
		IDLE = 1,
		SHOOTING = 2,
		HIT = 3,
		DYING = 4,
		DEAD = 5,
		RECOVERING = 6,
		LAUGHING = 7,
		BLOCKING = 8,
		SHIELD_HIT = 9,
		DEFLECTING = 10
	}
	
	protected enum ParticleType {
		Gunfire = 0,
		Hit = 1,
		Deflect = 2,
		Dirt = 3,
		MAX = 4
	}
	
	// Constants
	protected readonly int HASH_PARAM_STATE = Animator.StringToHash("State");
	/// <summary>
	/// Maps each state to the hash of "Base.&lt;name&gt;". updateAnimationState uses First on this
	/// map, so any animator state that is missing here makes that lookup throw.
	/// </summary>
	protected readonly Dictionary<AnimState, int> animStateHashes = new Dictionary<AnimState, int> {
		{ AnimState.IDLE, Animator.StringToHash("Base.Idle") },
		{ AnimState.SHOOTING, Animator.StringToHash("Base.Shoot") },
		{ AnimState.HIT, Animator.StringToHash("Base.Hit") },
		{ AnimState.DYING, Animator.StringToHash("Base.Die") },
		{ AnimState.DEAD, Animator.StringToHash("Base.Dead") },
		{ AnimState.RECOVERING, Animator.StringToHash("Base.Recover") },
		{ AnimState.LAUGHING, Animator.StringToHash("Base.Laugh") },
		{ AnimState.BLOCKING, Animator.StringToHash("Base.Block") },
		{ AnimState.SHIELD_HIT, Animator.StringToHash("Base.ShieldHit") },
		{ AnimState.DEFLECTING, Animator.StringToHash("Base.Deflect") }
	};
	/// <summary>
	/// Subclasses can override this to supply a different state map.
	/// </summary>
	protected virtual Dictionary<AnimState, int> ANIM_STATE_HASHES { get { return animStateHashes; } }

	// Public variables
	public float ReactionMs { get { return reactionMs; } }

	// Protected variables
	protected Animator animator;
	/// <summary>
	/// Updated once per frame; hasChangedFromState compares it with prevAnimationState, so a state
	/// change is visible for exactly one frame.
	/// </summary>
	protected AnimState animationState;
	protected AnimState prevAnimationState;
	protected Transform rootTr;
	protected Transform firePoint, hitPoint, dirtPoint;
	protected ParticleSystem[] effects;
	protected float reactionMs;

	protected bool shaking;
	protected float shakeDurationMs;
	protected float shakeIntensity;
	protected float shakeMsElapsed;
	protected Action onShakeComplete;
	protected Vector3 origPosition;

	/// <summary>
	/// Makes GroundImpact play its sound and dust only once; CPUCharacter.Resurrect and
	/// PlayerCharacter's recovery set it back to false.
	/// </summary>
	protected bool playedDirt;
	
	

	
	// Virtual
	public virtual void Init() {
		rootTr = transform;
		origPosition = rootTr.position;
		
		// Finds the three anchor points by exact child name and stops early once all are found. A
		// missing anchor leaves its field null.
		Transform[] tfs = GetComponentsInChildren<Transform>();
		for(int i = 0, iLen = tfs.Length; i < iLen; ++i) {
			if(tfs[i].name == "FirePoint") {
				firePoint = tfs[i];
			}
			else if(tfs[i].name == "HitPoint") {
				hitPoint = tfs[i];
			}
			else if(tfs[i].name == "DirtPoint") {
				dirtPoint = tfs[i];
			}
			
			if(firePoint && hitPoint && dirtPoint) {
				break;
			}
		}
		
		animator = GetComponent<Animator>();
		
		// Sized by MAX; the Deflect slot is not filled here.
		effects = new ParticleSystem[(int)ParticleType.MAX];
		effects[(int)ParticleType.Gunfire] = AttachedParticleManager.Instance.AttachParticleSystem(AttachedParticleType.Gunfire, firePoint);
		effects[(int)ParticleType.Hit] = AttachedParticleManager.Instance.AttachParticleSystem(AttachedParticleType.CharacterHit, hitPoint);
		effects[(int)ParticleType.Dirt] = AttachedParticleManager.Instance.AttachParticleSystem(AttachedParticleType.Dirt, dirtPoint);
	}
	
	public virtual void Reset() {
		Idle();
		reactionMs = 0;
	}
	
	public void Destroy() {
		RoundManager.Instance.RemoveCharacter(this);
		GameObject.Destroy(gameObject);
	}
	
	public virtual void Update() {
		resetForTransition();
		updateAnimationState();
		
		// prog runs from 0 to 1 over the duration, so the amplitude decays linearly. For example,
		// intensity 0.35 and 400 ms give offsets of up to 0.35 × 0.75 = 0.2625 per axis at 100 ms.
		if(shaking) {
			shakeMsElapsed += SceneManager.DtMs;
			
			float prog = shakeMsElapsed / shakeDurationMs;
			float invProg = (1 - prog);
			
			float x = UnityEngine.Random.Range(-1f, 1f);
			float y = UnityEngine.Random.Range(-1f, 1f);
			float z = UnityEngine.Random.Range(-1f, 1f);
			
			float xyz = shakeIntensity * invProg;
			
			// Scaling by 1 minus each forward component damps the axis the character faces;
			// forward (0,0,1) gives no z offset.
			x *= xyz * (1 - rootTr.forward.x);
			y *= xyz * (1 - rootTr.forward.y);
			z *= xyz * (1 - rootTr.forward.z);
			
			rootTr.position = new Vector3(
				origPosition.x + x,
				origPosition.y + y,
				origPosition.z + z
			);
			
			// Snaps back to the position captured in Init, not to wherever the character was
			// before the shake, then fires the callback.
			if(shakeMsElapsed >= shakeDurationMs) {
				rootTr.position = origPosition;
				shaking = false;
				
				if(onShakeComplete != null) {
					onShakeComplete();
				}
			}
		}
	}
	
	public virtual void NotifyWallState(bool open) {
		reactionMs = 0;
	}
	
	public virtual void Idle() {
		changeAnimationState(AnimState.IDLE);
	}
	
	public virtual void Shoot() {
		changeAnimationState(AnimState.SHOOTING);
	}
	public virtual void Fire() {
		AudioManager.Instance.PlaySfx("Gunfire");
		AttachedParticleManager.Instance.PlayParticleSystem(effects[(int)ParticleType.Gunfire]);
	}
	
	public void GroundImpact() {
		if(!playedDirt) {
			AudioManager.Instance.PlaySfx("Thud");
			AttachedParticleManager.Instance.PlayParticleSystem(effects[(int)ParticleType.Dirt]);
		}
		
		playedDirt = true;
	}
	
	public virtual void Hit() {
		changeAnimationState(AnimState.HIT);
		// Die is passed to PlayParticleSystem as the callback for the hit effect.
		AttachedParticleManager.Instance.PlayParticleSystem(effects[(int)ParticleType.Hit], Die);
	}
	
	public virtual void Die() {
		changeAnimationState(AnimState.DYING);
	}
	
	public virtual void Recover() {
		changeAnimationState(AnimState.RECOVERING);
	}
	
	public virtual void Laugh() {
		changeAnimationState(AnimState.LAUGHING);
	}
	
	public virtual void Block() {
		changeAnimationState(AnimState.BLOCKING);
	}
	
	public virtual void ShieldHit() {
		changeAnimationState(AnimState.SHIELD_HIT);
	}
	
	public virtual void Deflect() {
		AudioManager.Instance.PlaySfx ("Deflect");
		changeAnimationState(AnimState.DEFLECTING);
	}
	
	protected void shake(float intensity, int ms, Action onComplete = null) {
		shaking = true;
		shakeDurationMs = ms;
		shakeIntensity = intensity;
		shakeMsElapsed = 0;
		onShakeComplete = onComplete;
	}
	
	protected void updateAnimationState() {
		// (AnimState)0 is not a member of the enum and stands for no state when the animator is
		// not transitioning.
		AnimState curState = (AnimState)0;
		AnimState nextState = (AnimState)0;
		
		int curHash = animator.GetCurrentAnimatorStateInfo(0).nameHash;
		curState = ANIM_STATE_HASHES.First(x => x.Value == curHash).Key;
		
		if(animator.IsInTransition(0)) {
			int nextHash = animator.GetNextAnimatorStateInfo(0).nameHash;
			nextState = ANIM_STATE_HASHES.First(x => x.Value == nextHash).Key;
		}
		
		prevAnimationState = animationState;
		// During a transition, the destination state counts as the current state.
		animationState = animator.IsInTransition(0) ? nextState : curState;
	}
	
	protected void resetForTransition() {
		// In both branches, a pending nonzero request is cleared once animationState matches it.
		// This runs before updateAnimationState, so it compares against last frame's state.
		if(animator.IsInTransition(0) && animator.GetInteger(HASH_PARAM_STATE) != 0) {
			if(animationState == (AnimState)animator.GetInteger(HASH_PARAM_STATE)) {
				animator.SetInteger(HASH_PARAM_STATE, 0);
			}
		}
		else if(animator.GetInteger(HASH_PARAM_STATE) != 0) {
			if(animationState == (AnimState)animator.GetInteger(HASH_PARAM_STATE)) {
				animator.SetInteger(HASH_PARAM_STATE, 0);
			}
		}
	}
	
	protected void changeAnimationState(AnimState state) {
		animator.SetInteger(HASH_PARAM_STATE, (int)state);
	}
	
	protected bool isInState(AnimState state) {
		// While a request is pending, the requested state counts. For example, right after Shoot,
		// isInState(IDLE) is false in the same frame.
		return (animator.GetInteger(HASH_PARAM_STATE) == 0) ? animationState == state : animator.GetInteger(HASH_PARAM_STATE) == (int)state;
	}
	
	protected bool hasChangedFromState(AnimState state) {
		// True only in the frame where the state differs from the previous frame and the previous
		// state was the given one.
		return (prevAnimationState != animationState) ? prevAnimationState == state : false;
	}
	
	public void setAnimatorSpeed(float speed) {
		animator.speed = speed;
	}

	public abstract bool IsShootable(float reactionMs);
}
