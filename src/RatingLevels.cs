/*
 * Converts a rating to a level index using ascending thresholds from remote configuration, and
 * finds the thresholds around a rating.
 */
using UnityEngine;

public class RatingLevels {

	// Leanplum constants
	public static int[] RATING_LEVELS;

	public static void InitLeanplumConstants(int[] ratingLevels) {
		RATING_LEVELS = ratingLevels;
	}

	/// <summary>
	/// Returns the last index whose threshold is at or below the rating. With thresholds
	/// {0,1000,1500}, a rating of 1200 gives 1; a rating below every threshold gives 0.
	/// </summary>
	public static int GetRatingLevel(int rating) {
		int level = 0;
		
		for(int i = 0, iLen = RATING_LEVELS.Length; i < iLen; ++i) {
			int threshold = RATING_LEVELS[i];
			if(rating >= threshold) {
				level = i;
			}
			else {
				break;
			}
		}
		
		return level;
	}
	
	/// <summary>
	/// With {0,1000,1500} and a rating of 1200, lower is 1000 and upper is 1500. At 1600, upper
	/// stays 1500 and the last threshold never becomes lower. If no threshold is passed, lower is
	/// left unchanged.
	/// </summary>
	public static void GetRatingThresholds(int rating, ref int lower, ref int upper) {
		for(int i = 0, iLen = RATING_LEVELS.Length; i < iLen; ++i) {
			int threshold = RATING_LEVELS[i];
			upper = threshold;
			
			if(rating >= threshold) {
				if(i < iLen - 1) {
					lower = threshold;
				}
			}
			else {
				break;
			}
		}
	}
}
