/*
 * The rules that need no scene: Elo ratings, rating levels, CPU reaction times, the text table
 * and the name check with the shipped blacklist.
 */
using UnityEngine;
using Xunit;

public class RuleTests {
	/// <summary>
	/// Twenty thresholds, one per level from 0; the count also sets which LEVEL_ keys the text
	/// table must hold.
	/// </summary>
	static readonly int[] LEVELS = { 0, 16, 48, 80, 112, 160, 208, 256, 304, 352, 416, 480, 544, 608, 688, 768, 864, 960, 1056, 1168 };

	[Fact]
	public void EloMovesByKTimesTheSurprise() {
		// With K 32 and D 200, equal ratings give an even chance, so a win gains 32 × 0.5 = 16 and
		// a loss loses 16; a loss from 0 is expected to stay at 0.
		Elo.InitLeanplumConstants(32, 200);
		Assert.Equal(116, Elo.CalculateNewRating(100, 100, true));
		Assert.Equal(84, Elo.CalculateNewRating(100, 100, false));
		// A change under one point still moves one point.
		Assert.Equal(1001, Elo.CalculateNewRating(1000, 0, true));
		Assert.Equal(0, Elo.CalculateNewRating(0, 0, false));
	}

	[Fact]
	public void RatingLevelsAndTheirThresholds() {
		RatingLevels.InitLeanplumConstants(LEVELS);
		Assert.Equal(0, RatingLevels.GetRatingLevel(15));
		Assert.Equal(1, RatingLevels.GetRatingLevel(16));
		Assert.Equal(19, RatingLevels.GetRatingLevel(5000));
		int lower = 0, upper = 0;
		// A rating on a threshold belongs to the band that starts there, so 16 gives 16 to 48.
		RatingLevels.GetRatingThresholds(16, ref lower, ref upper);
		Assert.Equal(new[] { 16, 48 }, new[] { lower, upper });
		RatingLevels.GetRatingThresholds(100, ref lower, ref upper);
		Assert.Equal(new[] { 80, 112 }, new[] { lower, upper });
		// Past the last level the last band stays.
		RatingLevels.GetRatingThresholds(5000, ref lower, ref upper);
		Assert.Equal(new[] { 1056, 1168 }, new[] { lower, upper });
	}

	[Fact]
	public void CpuReactionTimesFollowKillsThenStayAtTheLastPair() {
		// The six times read as three min/max pairs; one kill is expected to give the second pair
		// and forty kills the last.
		CPUReactionLevels.InitLeanplumConstants(new float[] { 600, 800, 500, 700, 400, 480 }, 500, 800);
		float min = 0, max = 0;
		CPUReactionLevels.GetReactionTimes(1, ref min, ref max);
		Assert.Equal(new[] { 500f, 700f }, new[] { min, max });
		CPUReactionLevels.GetReactionTimes(40, ref min, ref max);
		Assert.Equal(new[] { 400f, 480f }, new[] { min, max });
	}

	[Fact]
	public void TextTableHoldsEveryKeyTheGameAsksFor() {
		Assert.Equal("GAME OVER", TextLoader.GetText("GAME_OVER"));
		// The KILLS text is a format string taking the count.
		Assert.Equal("3 KILLS", string.Format(TextLoader.GetText("KILLS"), 3));
		for (int i = 0; i < LEVELS.Length; i++) {
			Assert.NotEmpty(TextLoader.GetText("LEVEL_" + i));
		}
	}

	[Fact]
	public void NameCheckRefusesBlanksPatternsAndBlockedWords() {
		Engine.Reset();
		NameInput check = new GameObject("NameInput").AddComponent<NameInput>();
		// Refused in turn: only spaces, a name with angle brackets, and a name that holds a
		// blocked word.
		Assert.False(check.ValidateNameInput("   "));
		Assert.False(check.ValidateNameInput("<Bob>"));
		Assert.False(check.ValidateNameInput("Mr jerk"));
		Assert.True(check.ValidateNameInput("Bob"));
	}
}
