using UnityEngine;
using System.Collections.Generic;

public partial class RoundManager : MonoBehaviour {
	
	// Character prefabs
	[Header("Prefabs")]
	public GameObject PLAYER_PREFAB;

	public GameObject[] CPU_STANDARD_PREFABS;
	public GameObject[] CPU_SHIELD_PREFABS;

	// Item prefabs
	public GameObject[] ITEM_PREFABS;

	// Singleton instance
	private static RoundManager instance = null;

	// Leanplum constants
	private int killCountIntroduceShield;
	private int killCountIntroduceResurrect;
	private float shieldProbability;
	private float resurrectProbability;

	public int KILL_COUNT_INTRODUCE_SHIELD { get { return killCountIntroduceShield; } }
	public int KILL_COUNT_INTRODUCE_RESURRECT { get { return killCountIntroduceResurrect; } }

	private float SHIELD_PROBABILITY { get { return shieldProbability; } }
	private float RESURRECT_PROBABILITY { get { return resurrectProbability; } }
	
	// References
	private Character player;
	private Character opponent;
	private Item item;

	private List<Character> characters;

	// Networking
	private bool networkReceivedFire;
	private bool networkSentFire;

	public static RoundManager Instance { get { return instance; } }

	// Assign the singleton.
	public void Awake () {
		if (!instance) {
			instance = this;
		}

		characters = new List<Character>();
	}

	// The Leanplum constants need to be passed to GameManager from LeanplumValues,
	// because LeanplumValues has to be initialized last, that means the values used
	// in Start() will not contain the values from Leanplum.
	public void InitLeanplumConstants (int killCountIntroduceShield, int killCountIntroduceResurrect,
									   float shieldProbability, float resurrectProbability) {
		this.killCountIntroduceShield = killCountIntroduceShield;
		this.killCountIntroduceResurrect = killCountIntroduceResurrect;
		this.shieldProbability = shieldProbability;
		this.resurrectProbability = resurrectProbability;
	}

	// Initialize the characters.
	public void Init () {
		GenerateCharacter(CharacterControlType.PLAYER);
		GenerateCharacter(CharacterControlType.CPU);
	}
	
	// Create a character.
	public void GenerateCharacter (CharacterControlType controlType, CPUType cpuType = CPUType.STANDARD) {
		GameObject characterObject = null;
		Character character = null;
		
		Vector3 spawnPosition = Vector3.zero;
		Quaternion spawnRotation = Quaternion.identity;
		
		switch (controlType) {
		case CharacterControlType.PLAYER:
			characterObject = Instantiate(PLAYER_PREFAB) as GameObject;
			
			spawnPosition = new Vector3(0.0f, 0.2f, 5.0f);
			spawnRotation = Quaternion.Euler(new Vector3(0.0f, 180.0f, 0.0f));
			
			player = character = characterObject.AddComponent<PlayerCharacter>();
			break;
		case CharacterControlType.CPU:
			characterObject = Instantiate(getCPUPrefabFromType(cpuType)) as GameObject;

			character = attachCPUFromType(cpuType, ref characterObject, ref spawnPosition, ref spawnRotation);
			
			opponent = character;
			break;
		case CharacterControlType.NETWORKED:
			characterObject = Instantiate(PLAYER_PREFAB) as GameObject;
			
			spawnPosition = new Vector3(0.0f, 0.0f, -5.0f);
			spawnRotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, 0.0f));
			
			opponent = character = characterObject.AddComponent<NetworkedCharacter>();
			break;
		}
		
		characterObject.transform.position = spawnPosition;
		characterObject.transform.rotation = spawnRotation;
		
		character.Init();

		characters.Add(character);
	}

	private GameObject getCPUPrefabFromType (CPUType cpuType) {
		switch (cpuType) {
		case CPUType.STANDARD:
			return CPU_STANDARD_PREFABS[Random.Range(0, CPU_STANDARD_PREFABS.Length)];
		case CPUType.SHIELD:
			return CPU_SHIELD_PREFABS[Random.Range(0, CPU_SHIELD_PREFABS.Length)];
		default:
			return CPU_STANDARD_PREFABS[Random.Range(0, CPU_STANDARD_PREFABS.Length)];
		}
	}

	public void RemoveCharacter (Character character) {
		characters.Remove(character);

		if (character is PlayerCharacter) {
			player = null;
		} else {
			opponent = null;
		}
	}

	public void GenerateItem (ItemType type) {
		// Create item
		Vector3 spawnPosition = new Vector3(0.0f, 0.0f, -5.0f);
		Quaternion spawnRotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, 0.0f));
		
		GameObject itemObject = Instantiate(ITEM_PREFABS[(int)type], spawnPosition, spawnRotation) as GameObject;
		
		item = itemObject.GetComponent<Item>();
		item.Init();
	}
	
	// Remove the item.
	public void RemoveItem (Item item) {
		this.item = null;
	}
	
	// Backend
	public bool IsNetworkedMatch () {
		return opponent is NetworkedCharacter;
	}
	
	public bool IsItemRound () {
		return item != null;
	}

	// Start the next CPU/item round.
	public void NextRound () {
		// Restore the BGM
		AudioManager.Instance.RestoreBgm(200, 0.15f);

		if (IsNetworkedMatch()) {
			// Only kill the match if we're not preparing it...
			if (!GameManager.Instance.IsPreparingNetworkMatch() && !GameManager.Instance.IsCancelingNetworkMatch()) {
				PhotonManager.Instance.NetworkMatchEnd(false);
			}

			opponent.Destroy();

			nextCPURound(false);

			KPIValues.IncrementRoundCount(false);
		} else {
			bool wasItemRound = IsItemRound();
			
			if (item != null) {
				item.Destroy();
			}
			
			if (opponent != null) {
				opponent.Destroy();
			}

    		// If 1) a network match is pending and
    		//    2) Photon is not cooling down, start the match
    		if (!PhotonManager.Instance.CoolingDown && GameManager.Instance.PendingArcadeChallenger) {
    			GenerateCharacter(CharacterControlType.NETWORKED);
                GameManager.Instance.PrepareNetworkMatch();

    			networkReceivedFire = networkSentFire = false;

    			KPIValues.IncrementRoundCount(true);
    		} else {
    			// If 1) Photon is cooling down,
        		//    or 2) a match is not pending,
    			// go to the next CPU round
        		nextCPURound(wasItemRound);

        		KPIValues.IncrementRoundCount(false);
    		}
		}
	}

	private void nextCPURound (bool wasItemRound) {
		// Default to standard CPU character
		CPUType nextCpuType = CPUType.STANDARD;

		if (GameManager.Instance.TutorialCleared) {
			if (Random.Range(0.0f, 1.0f) < SHIELD_PROBABILITY) {
				nextCpuType = CPUType.SHIELD;
			}

			GenerateCharacter(CharacterControlType.CPU, nextCpuType);

			if (Random.Range(0.0f, 1.0f) < RESURRECT_PROBABILITY) {
				(opponent as CPUCharacter).SetWillResurrect(true);
			}
		} else {
			int playerKills = PlayerMananger.Instance.CpuKills;
			if (playerKills == KILL_COUNT_INTRODUCE_SHIELD) {
				nextCpuType = CPUType.SHIELD;
			}
			GenerateCharacter(CharacterControlType.CPU, nextCpuType);
			if (playerKills == KILL_COUNT_INTRODUCE_RESURRECT) {
				(opponent as CPUCharacter).SetWillResurrect(true);
			}
		}
		GameManager.Instance.ReadyWarning();
	}
	
	// Update the animation speed of all characters.
	public void UpdateSpeed () {
		for (int i = 0, len = characters.Count; i < len; i++) {
			characters[i].setAnimatorSpeed(SceneManager.GameSpeed);
		}
	}
	
	// Notify all characters of wall opening/closing.
	public void NotifyWallState (bool open) {
		for (int i = 0, len = characters.Count; i < len; i++) {
			characters[i].NotifyWallState(open);
		}
		
		// Notify item, if there is one
		if (item != null) {
			item.NotifyWallState(open);
		}
	}
	
	// Handle fire event
	public void OnFire (Character shooter) {
		bool isPlayerShooter = shooter is PlayerCharacter;
		float reactionMs = shooter.ReactionMs;
		
		// Handle item hit
		if (isPlayerShooter && IsItemRound()) {
			GUIGame.Instance.ShowReactionTime(reactionMs, true);
			item.Hit();
			return;
		}
		
		// Handle CPU/Networked hit
		Character target = isPlayerShooter ? opponent : player;
		
		// Check to make sure we are either receiving or sending a network message before evaluating
		bool networkedMatch = shooter is NetworkedCharacter || target is NetworkedCharacter;
		if (networkedMatch && !networkSentFire && !networkReceivedFire) {
			return;
		}
		
		if (target.IsShootable(reactionMs)) {
			// Stop the BGM
			AudioManager.Instance.FadeOutBgm(100, false);
			
			GUIGame.Instance.ShowReactionTime(reactionMs, isPlayerShooter);

			if (isPlayerShooter) {
				KPIValues.UpdateReactionMs(reactionMs);
			}
			
			target.Hit();
			
			if (networkedMatch) {
				if (!GameManager.Instance.IsUpdatable()) {
					return;
				}

				if (isPlayerShooter) {
					PhotonManager.Instance.RpcRelay.Kill(reactionMs);
				} else {
					PhotonManager.Instance.RpcRelay.Die();
				}
			}
			
			GameManager.Instance.PostMatch(networkedMatch, isPlayerShooter);
		} else {
			// If this is a CPU match and the player missed, CPU will win
			if (target is CPUCharacter) {
				AudioManager.Instance.FadeOutBgm(100, false);
				
				(target as CPUCharacter).OnShotMiss(reactionMs);
			}
		}
	}
	
	// Handle player shooting a networked match.
	// The player shoots the networked match
	// by sending the reaction ms to the other machine.
	// If at least one player has hit, we handle the results.
	public bool OnPlayerShootNetwork () {
		if (IsNetworkedMatch () && !networkReceivedFire) {
			float reactionMs = player.ReactionMs;
			
			NetworkSendFire(reactionMs);

			ViewManager.Instance.StartBlur();
			GameManager.Instance.SetGameSpeed(0);
			return true;
		}
		return false;
	}
	
	// Receive a networked fire event.
	// If we haven't shot yet, the time is stored;
	// If we have already shot, handle the results.
	public void NetworkReceivedFire (float reactionMs, int wallOpenCount) {
		networkReceivedFire = true;

		NetworkedCharacter networkedChar = opponent as NetworkedCharacter;
		
		if (!networkSentFire) {
			// Synchronize the networked character
			// Do not animate, since we want to keep things a bit closer than that.
			networkedChar.SetReactionMs(reactionMs, true);
		} else {
			// Stop blur and resume time
			ViewManager.Instance.StopBlur();
			GameManager.Instance.SetGameSpeed(1);
			
			// Process results
			float playerReactionMs = player.ReactionMs;
			networkedChar.SetReactionMs(reactionMs, false);
			
			if (playerReactionMs > reactionMs) {
				opponent.Shoot();
			} else {
				player.Shoot();
			}
		}
	}
	
	// Communication to the network opponent.
	public void NetworkSendFire (float reactionMs) {
		PhotonManager.Instance.RpcRelay.Fire(reactionMs, WallManager.Instance.OpenCount());
		
		networkSentFire = true;
	}
	
	// Respond to a received networked opponent hit
	public void NetworkReceivedOpponentHit () {
		if (SceneManager.GameSpeed != 1) {
			ViewManager.Instance.StopBlur();
			GameManager.Instance.SetGameSpeed(1);
		}
		
		if (GameManager.Instance.IsUpdatable()) {
			(opponent as NetworkedCharacter).SetReactionMs(player.ReactionMs + 1, false);

			player.Shoot();
			GameManager.Instance.PostMatch(true, true);
		}
	}

	// Respond to a received networked player hit
	public void NetworkReceivedPlayerHit (float reactionMs) {
		if (SceneManager.GameSpeed != 1) {
			ViewManager.Instance.StopBlur();
			GameManager.Instance.SetGameSpeed(1);
		}

		if (GameManager.Instance.IsUpdatable()) {
			(opponent as NetworkedCharacter).SetReactionMs(reactionMs, false);

			opponent.Shoot();
			GameManager.Instance.PostMatch(true, false);
		}
	}
	
	// Notify CPUs that the player is about to be targetable.
	public void NotifyCPUTargetable () {
		(player as PlayerCharacter).NotifyCPUTargetable();
	}
	
	// Handle characters dying
	public void OnCharacterDeath (Character died) {
		bool playerDied = died is PlayerCharacter;
		
		if (playerDied) {
			WallManager.Instance.DramaticClose(false, delegate () {
				// Make sure the player isn't dead (due to the resurrect idea)
				if (PlayerMananger.Instance.Health > 0) {
					died.Recover();
				} else {
					GameManager.Instance.GameOver();
					
					PhotonManager.Instance.Cleanup();
				}
			});
		} else {
			WallManager.Instance.DramaticClose(false, delegate () {
				// Clear the tutorial once the player has killed the first resurrecting CPU.
				if (!GameManager.Instance.TutorialCleared) {
					if (PlayerMananger.Instance.CpuKills == KILL_COUNT_INTRODUCE_RESURRECT + 1) {

						// Unlock the ability to play with other people
						GameManager.Instance.TutorialCleared = true;
						ShootoutPersistence.Instance.Save();

						// Setup the Photon Manager because the tutorial is complete
						if (died is CPUCharacter) {
							PhotonManager.Instance.Init();
						}
					}
				}
				
				NextRound();
			});
		}
	}

	// Handle characters dying due to the Resurrection idea
	public void OnResurrection (CPUCharacter died) {
		WallManager.Instance.DramaticClose(false, delegate () {
			WallManager.Instance.NextIsImmediate = true;
			died.Resurrect();
		});
	}

	// Handle item death
	public void OnItemDeath (Item item) {
		WallManager.Instance.DramaticClose(false, delegate () {
			NextRound();
		});
	}
	
	// Handle item disappearance
	public void OnItemDisappear (Item item) {
		WallManager.Instance.DramaticClose(true, delegate () {
			NextRound();
		});
	}
}
