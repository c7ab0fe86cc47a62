/// <summary>
/// Holds the CPU timing values set through InitLeanplumConstants. One is a flat array of min and
/// max fire-reaction pairs, indexed by the player's kill count; the other is a shield block time
/// range. Example: kills 1 reads entries 2 and 3, and any count past the end uses the last pair.
/// </summary>
public class CPUReactionLevels {

	public static float[] CPU_FIRE_REACTION;

	public static float SHIELD_BLOCK_MS_MAX;
	public static float SHIELD_BLOCK_MS_MIN;

	public static void InitLeanplumConstants(float[] reactionTimes, float shieldBlockMsMin, float shieldBlockMsMax) {
		CPU_FIRE_REACTION = reactionTimes;

		SHIELD_BLOCK_MS_MIN = shieldBlockMsMin;
		SHIELD_BLOCK_MS_MAX = shieldBlockMsMax;
	}
	
	public static void GetReactionTimes(int kills, ref float min, ref float max)
	{
		int index = kills * 2;
		int length = CPU_FIRE_REACTION.Length;
		if (index >= length)
		{
			index = length - 2;
		}
		min = CPU_FIRE_REACTION[index];
		max = CPU_FIRE_REACTION[index + 1];
	}
}
