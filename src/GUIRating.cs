/*
 * Shows the player's rating as a level title, a progress bar across the current level's threshold
 * range, and a score label. Init reads the stored rating and range, and Update does nothing until
 * it has run. Each frame, updateValue compares the stored rating with prevValue. On a change it
 * sets a bar target and restarts two independent animations: the bar eases with t² over DAMP_MS,
 * and the score rolls with √t. When the rating leaves the range, overflow and checkOverflowReached
 * chain full-bar passes, one per crossed level, and refresh the title on each pass.
 */
using UnityEngine;

/// <summary>
/// GUI rating.
/// </summary>
public class GUIRating : MonoBehaviour {

    /// <summary>
    /// Duration of one bar pass in milliseconds; score rolling lasts this long times (overflowBars
    /// + 1).
    /// </summary>
    private const float DAMP_MS							= 450.0f;

    private UIProgressBar									uiProgressBar;
    private UILabel												titleLabel;
    private UILabel												scoreLabel;
    private UITweener											titleTweener;

    private float													maxValue;
    private float													minValue;
    private float													prevValue;
    private int														dispLevel;
    /// <summary>
    /// Number of level boundaries still to animate; checkOverflowReached counts it down.
    /// </summary>
    private int														overflowBars;
    private bool													overflowingUp;
    private bool													initialized				= false;

    // bar damping
    private bool													changingBar				= false;
    private float													changingT;
    private float													toBarValue;
    private float													fromBarValue;
    private float													dampVelocity;

    // score rolling
    private bool													rollingScore			= false;
    private int														rollingValue;
    private float													rollingValueTo;
    private float													rollingValueFrom;
    private float													rollingT;
    private float													rollingDurationMs;

    /// <summary>
    /// Init this instance.
    /// </summary>
    public void Init() {
        uiProgressBar													= GetComponentInChildren<UIProgressBar>();
        titleLabel														= transform.FindChild( "RatingTitle" ).GetComponentInChildren<UILabel>();
        scoreLabel														= transform.FindChild( "RatingScore" ).GetComponentInChildren<UILabel>();
        titleTweener													= transform.FindChild( "RatingTitle" ).GetComponentInChildren<UITweener>();

        var rating																= ShootoutPersistence.Instance.Rating;
        dispLevel															= RatingLevels.GetRatingLevel( rating );

        var minValue														= 0;
        var maxValue														= 0;
        RatingLevels.GetRatingThresholds( rating, ref minValue, ref maxValue );
        this.maxValue													= maxValue;
        this.minValue													= minValue;
        prevValue															= rating;

        // Fraction of the level range already reached; for example, a rating of 150 in a 100–200
        // range gives 0.5. Ratings at or above the top threshold are clamped to a full bar.
        var progressBarValue											= ( prevValue -  this.minValue ) / ( this.maxValue - this.minValue );

        if ( progressBarValue > 1.0f )
            progressBarValue													= 1.0f;

        // All three values are set equal, so the bar stays still until the rating changes.
        uiProgressBar.value												= toBarValue = fromBarValue = progressBarValue;
        titleLabel.text														= TextLoader.GetText( "LEVEL_" + dispLevel );
        scoreLabel.text														= rating.ToString();

        initialized														= true;
    }

    private void overflow( float prevValue, float curValue ) {

        var prevLevel													= RatingLevels.GetRatingLevel( (int)prevValue );
        var curLevel													= RatingLevels.GetRatingLevel( (int)curValue );

        if ( prevLevel == curLevel )
            return;

        // One pass is needed per level crossed; moving from level 2 to level 5 sets this to 3.
        overflowBars													= Mathf.Abs( prevLevel - curLevel );

        var minValue													= 0;
        var maxValue													= 0;

        // The new range comes from the destination rating so the final pass can compute its target
        // fraction.
        RatingLevels.GetRatingThresholds( (int)curValue, ref minValue, ref maxValue );

        this.maxValue													= maxValue;
        this.minValue													= minValue;

        overflowingUp													= curLevel > prevLevel;

        // If the bar already sits at the end it is heading toward, the first boundary counts as
        // reached at once. Otherwise the bar first runs from its current value to that end while
        // the title still shows the old level.
        if ( (overflowingUp && uiProgressBar.value == 1.0f) || (!overflowingUp && uiProgressBar.value == 0.0f)) {
            checkOverflowReached();
        }
        else {
            fromBarValue												= uiProgressBar.value;
            toBarValue													= overflowingUp? 1.0f : 0.0f;
            dispLevel													= prevLevel;
        }
    }

    private void checkOverflowReached() {

        // Going up, the bar jumps back to 0 after each boundary and fills toward 1; going down, it
        // jumps to 1 and drains toward 0.
        var fromValue													= overflowingUp? 0.0f : 1.0f;
        var toValue														= overflowingUp? 1.0f : 0.0f;
        var reverseValue											= overflowingUp? 0.0f : 1.0f;

        if ( uiProgressBar.value == toValue ) {
            
            -- overflowBars;

            changingT													= 0.0f;

            if ( overflowBars > 0 ) {
                fromBarValue											= fromValue;
                uiProgressBar.value								= reverseValue;
                toBarValue												= toValue;
            }
            else {
                // On the last pass the bar targets the rating's fraction of the new range; a
                // rating at or above the top threshold pins the bar full without animating.
                if ( prevValue >= maxValue ) {
                    toBarValue											= 1.0f;
                    fromBarValue										= 1.0f;
                    uiProgressBar.value							= 1.0f;
                }
                else {
                    toBarValue											= ( prevValue -  minValue ) / ( maxValue - minValue );
                    fromBarValue										= fromValue;
                    uiProgressBar.value							= reverseValue;
                }
            }

            // Each boundary reached steps the shown level by one, so the title counts through
            // every intermediate level.
            dispLevel													+= overflowingUp? 1 : -1;

            updateLevel();
        }
    }

    private void updateLevel() {
        titleLabel.text														= TextLoader.GetText( "LEVEL_" + dispLevel );
        titleTweener.ResetToBeginning();
        titleTweener.PlayForward();
    }

    /// <summary>
    /// Update this instance.
    /// </summary>
	public virtual void Update () {
        if ( !initialized )
            return;

        updateValue();
    }

    private void updateValue() {
        var curValue													= (float)ShootoutPersistence.Instance.Rating;

        if ( prevValue != curValue ) {
            overflowBars												= 0;

            // The field already holds the rating seen last frame; this local copy keeps the old
            // value for overflow and for the start of the score roll.
            var prevValue = this.prevValue;

            this.prevValue												= curValue;

            // minValue is inclusive and maxValue exclusive, so a rating exactly equal to the top
            // threshold is treated as an overflow.
            if ( curValue >= maxValue || curValue < minValue ) {
                overflow( prevValue, curValue );
            }
            else {
                fromBarValue											= uiProgressBar.value;
                toBarValue												= ( curValue -  minValue ) / ( maxValue - minValue );
            }

            changingBar													= true;
            changingT														= 0.0f;

            rollingScore												= true;
            // Rolling takes longer when levels are crossed; crossing two levels gives 3 × 450 =
            // 1350 ms.
            rollingDurationMs										= DAMP_MS * ( overflowBars + 1 );
            rollingT														= 0.0f;
            rollingValueTo											= curValue;
            rollingValueFrom										= prevValue;
            rollingValue												= (int)prevValue;
        }

        // update damping
        if ( changingBar ) {
            // changingT reaches 1 after DAMP_MS of RtDtMs time; squaring it below makes the bar
            // start slowly.
            changingT													+= SceneManager.RtDtMs / DAMP_MS;

            if ( changingT >= 1.0f ) {
                uiProgressBar.value										= toBarValue;

                // The next boundary is checked only when a pass finishes, so a multi-level change
                // runs its passes one after another.
                if ( overflowBars > 0 ) {
                    checkOverflowReached();
                }
                else {
                    changingBar												= false;
                }
            }
            else {
                uiProgressBar.value										= Mathf.Lerp( fromBarValue, toBarValue, ( changingT * changingT ) );
            }
        }


        if ( rollingScore ) {
            rollingT													+= SceneManager.RtDtMs / rollingDurationMs;

            var intValue												= 0;

            if ( rollingT >= 1.0f ) {
                intValue												= (int)rollingValueTo;

                rollingScore												= false;
            }
            else {
                // √t makes the number move fast at first and slow near the target; at half the
                // time it has covered about 71% of the distance.
                intValue												= (int)Mathf.Lerp( rollingValueFrom, rollingValueTo, Mathf.Sqrt( rollingT ) );
            }

            // The label text is rebuilt only when the displayed integer changes.
            if ( rollingValue != intValue ) {
                scoreLabel.text											= intValue.ToString( );
                rollingValue											= intValue;
            }
        }
    }

}
