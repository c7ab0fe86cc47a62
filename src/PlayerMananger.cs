/*
 * Keeps the player's health and kill counts for a run, with a single static instance set by the
 * first Awake. InitLeanplumConstants must run before Init, since Init copies the initial health it
 * stores; health then stays between zero and the maximum.
 */
using UnityEngine;

public class PlayerMananger : MonoBehaviour {

	private static PlayerMananger instance = null;

	[Header("Settings")]
	public bool DEBUG_INVINCIBLE;
	private int initialHealth;
	private int maxHealth;

	private int health;

	private int totalKills;
	private int cpuKills;
	private int networkedKills;

	public int INITIAL_HEALTH { get { return initialHealth; } }
	public int MAX_HEALTH { get { return maxHealth; } }

	public int Health { get { return health; } }

	public int TotalKills { get { return totalKills; } }
	public int CpuKills { get { return cpuKills; } }
	public int NetworkedKills { get { return networkedKills; } }

	public static PlayerMananger Instance { get { return instance; } }

	public void Awake () {
		if (!instance) {
			instance = this;
		}
	}

	public void InitLeanplumConstants (int maxHealth, int initialHealth) {
		this.maxHealth = maxHealth;
		this.initialHealth = initialHealth;
	}

	public void Init () {
		health = INITIAL_HEALTH;
		totalKills = cpuKills = networkedKills = 0;
	}

	// Decrement player health.
	public void DecrementHealth (int amount) {
		if (DEBUG_INVINCIBLE) {
			return;
		}

		// Clamped at zero: with health 2, a hit of 5 leaves 0, not -3.
		health -= amount;
		if (health < 0) {
			health = 0;
		}
	}

	// Increment player health.
	public void IncrementHealth (int amount) {
		health += amount;
		if (health > MAX_HEALTH) {
			health = MAX_HEALTH;
		}
	}

	// Player kills something
	public void IncrementKills (bool networked) {
		totalKills++;

		if (networked) {
			networkedKills++;
		} else {
			cpuKills++;
		}

		// The session analytics counters move in step with these.
		KPIValues.IncrementKills(networked);

		// Also raises the persisted best kill count whenever this run passes it.
		if (totalKills > ShootoutPersistence.Instance.MaxKills) {
			ShootoutPersistence.Instance.MaxKills = totalKills;
		}
	}
}
