/*
 * Spawns world-space particle effects by type from prefabs. An effect can play once, loop for a
 * set number of milliseconds, or move between two points, with an optional callback when it
 * finishes. The timing is handled by coroutines and helpers in the ParticleManager base.
 */
using UnityEngine;
using System;

public class WorldParticleManager : ParticleManager {

	static WorldParticleManager instance;
	public static WorldParticleManager Instance { get { return instance; } }

	public override void Awake () {
		if (instance == null) {
			instance = this;
		} 
		// Assigned before base.Awake, so the path is already in place when the base class
		// initializes.
		RESOURCE_PATH = "Prefabs/Particles/World";
		base.Awake();
	}

	public ParticleSystem PlayParticleSystem (WorldParticleType type, Vector3 position, Action onComplete = null) {
		// The enum value indexes PARTICLE_SYSTEM_PREFABS, so the order of WorldParticleType must
		// match the order of the prefab array.
		GameObject particleObject = (GameObject) Instantiate(PARTICLE_SYSTEM_PREFABS[(int)type]);
		particleObject.transform.position = position;
		ParticleSystem ps = particleObject.GetComponent<ParticleSystem>();
		playOrLoop(ps, onComplete);
		return ps;
	}

	public ParticleSystem LoopParticleSystem (WorldParticleType type, Vector3 position, float ms, Action onComplete = null) {
		GameObject particleObject = (GameObject) Instantiate(PARTICLE_SYSTEM_PREFABS[(int)type]);
		particleObject.transform.position = position;
		ParticleSystem ps = particleObject.GetComponent<ParticleSystem>();
		StartCoroutine(particleLoopCoroutine(ps, ms, onComplete));
		return ps;
	}

	public ParticleSystem TranslateParticleSystem (WorldParticleType type, Vector3 from, Vector3 to, float ms, Action onComplete = null) {
		GameObject particleObject = (GameObject) Instantiate(PARTICLE_SYSTEM_PREFABS[(int)type]);
		ParticleSystem ps = particleObject.GetComponent<ParticleSystem>();
		StartCoroutine(particleTranslateCoroutine(ps, from, to, ms, onComplete));
		return ps;
	}
}
