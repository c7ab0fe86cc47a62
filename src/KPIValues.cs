using UnityEngine;

public class KPIValues {

	// The time in Ms this play session took
	public static float PlayTimeMs;
	// The total number of rounds played in this session
	public static int RoundCountTotal;
	// Of those rounds, the number that were online rounds
	public static int RoundCountNetworked;
	// The total number of kills this session
	public static int KillsTotal;
	// Of those kill, the number that were kills on other players
	public static int KillsNetworked;
	// Initial and Final ratings for this session
	public static int RatingInitial;
	public static int RatingFinal;

	private static int reactionCount;
	public static float ReactionMsAverage;
	public static float ReactionMsFastest;
	
	public static void Reset () {
		PlayTimeMs = 0;

		RoundCountTotal = 1; // Coming from the Results scene, the initial play will start with 1 round
		RoundCountNetworked = 0;

		KillsTotal = KillsNetworked = 0;

		RatingFinal = RatingInitial = 0;

		reactionCount = 0;
		ReactionMsAverage = 0;
		ReactionMsFastest = -1;

		KPILogger.ClearEvents();
	}

	public static void IncrementRoundCount (bool networked) {
		RoundCountTotal++;

		if (networked) {
			RoundCountNetworked++;
		}
	}

	public static void IncrementKills (bool networked) {
		KillsTotal++;

		if (networked) {
			KillsNetworked++;
		}
	}

	public static void UpdateReactionMs (float reactionMs) {
		// Update average
		reactionCount++;
		ReactionMsAverage += (reactionMs-ReactionMsAverage) / reactionCount;

		// Update fastest
		if (ReactionMsFastest < 0) {
			ReactionMsFastest = reactionMs;
		} else if (reactionMs < ReactionMsFastest) {
			ReactionMsFastest = reactionMs;
		}
	}


	public static void SendPlayResultValues () {
		string category = "play_result";

		KPILogger.StoreEvent(category, "play_time", PlayTimeMs/1000);
		
		KPILogger.StoreEvent(category, "round_count_total", RoundCountTotal);
		KPILogger.StoreEvent(category, "round_count_networked", RoundCountNetworked);

		KPILogger.StoreEvent(category, "kills_total", KillsTotal);
		KPILogger.StoreEvent(category, "kills_networked", KillsNetworked);

		KPILogger.StoreEvent(category, "rating_final", RatingFinal);
		KPILogger.StoreEvent(category, "rating_diff", RatingFinal - RatingInitial);

		KPILogger.StoreEvent(category, "reaction_ms_average", ReactionMsAverage);
		KPILogger.StoreEvent(category, "reaction_ms_fastest", ReactionMsFastest);

		KPILogger.SendEvents(category);
	}

	public static void SendNetworkError (bool onPause, DisconnectCause photonErrorCode = DisconnectCause.Exception) {
		string category = "network_error";

		KPILogger.ClearEvents(category);

		KPILogger.StoreEvent(category, "error_code", onPause ? "PausedApp" : "ConnectionFailure");
		KPILogger.StoreEvent(category, "photon_error_code", onPause ? "none" : photonErrorCode.ToString());

		KPILogger.SendEvents(category);
	}
}
