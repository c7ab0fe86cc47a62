/*
 * Elo rating update using K and D supplied from remote configuration. It computes the expected
 * score from both ratings, turns the difference from the actual score into an integer change, and
 * floors the new rating at 0.
 */
using UnityEngine;

public class Elo {
	// Leanplum constants
	public static int K;
	public static int D;
	
	public static void InitLeanplumConstants(int k, int d) {
		K = k;
		D = d;
	}
	
	public static int CalculateNewRating(
		int playerRating,
		int opponentRating,
		bool won					// Score for player => won = 1, lost = 0
	) {
		// S is 1 for a win and 0 for a loss.
		float S = won ? 1 : 0;
		float R1 = playerRating;
		float R2 = opponentRating;
		
		float Q1= Q(R1);
		float Q2 = Q(R2);
		
		float expected = E(Q1, Q2);
		
		int delta = M(S, expected);
		
		int updRating = playerRating + delta;
		// Ratings never drop below 0.
		updRating = Mathf.Max (0, updRating);
		
		return updRating;
	}
	
	/// <summary>
	/// With D = 400 and equal ratings, both Q values match, so E = 0.5; with K = 32, a win gives
	/// +16.
	/// </summary>
	private static float Q(float r) {
		return Mathf.Pow(10, r / D);
	}
	
	private static float E(float q1, float q2) {
		return q1 / (q1 + q2);
	}
	
	private static int M(float s, float e) {
		float unrounded = K * (s - e);
		
		// Deal with values too low to be rounded
		if(unrounded < 1f && unrounded > -1f) {
			return unrounded > 0 ? 1 : -1;
		}
		
		return (int)Mathf.Round(unrounded);
	}
}
