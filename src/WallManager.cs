/*
 * Gives the rest of the game a single static handle on the scene's Wall, found by name in Init,
 * which must run before any forwarding call. Two settings are one-shot: FixedTimes is used by the
 * next Go and then cleared, and NextIsImmediate, set by RoundManager after a resurrection, is
 * reset once used.
 */
using UnityEngine;

public class WallManager : MonoBehaviour {

	private static WallManager instance = null;

	private Wall wall;

	private int minWallOpenTime;
	private int maxWallOpenTime;

	public int MIN_WALL_OPEN_TIME { get { return minWallOpenTime; } }
	public int MAX_WALL_OPEN_TIME { get { return maxWallOpenTime; } }
	
	public int[] FixedTimes;

	public bool NextIsImmediate;

	public static WallManager Instance { get { return instance; } }
	
	public void Awake () {
		if (!instance) {
			instance = this;
		}
	}

	public void InitLeanplumConstants (int minWallOpenTime, int maxWallOpenTime) {
		this.minWallOpenTime = minWallOpenTime;
		this.maxWallOpenTime = maxWallOpenTime;
	}
	
	public void Start () {
		// Drops any array set in the Inspector.
		FixedTimes = null;
	}
	
	public void Init () {
		wall = GameObject.Find("Wall").GetComponent<Wall>();
	}
	
	// Start wall timer
	public void Go () {
		if (FixedTimes != null) {
			wall.Go(FixedTimes);
			FixedTimes = null;
		} else {
			wall.Go(NextIsImmediate);
			
			if (NextIsImmediate) {
				NextIsImmediate = false;
			}
		}
	}

	public bool IsOpen () {
		return wall.IsOpen;
	}

	public int OpenCount () {
		return wall.OpenCount;
	}
	
	public float MsElapsed () {
		return wall.MsElapsed;
	}
	
	public void DramaticClose (bool instantaneous, System.Action onComplete = null) {
		wall.DramaticClose(instantaneous, onComplete);
	}
}
