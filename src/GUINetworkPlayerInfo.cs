/*
 * A name, rating and title card for a network match; GUIGame shows a player card and an opponent
 * card together. Show fills the labels and plays the background tween. OnShown clears and hides
 * the card and restores the HUD. On a card with IS_TRIGGER set, it also asks GameManager for the
 * ready warning, so setting the flag on one card of the pair starts that warning once.
 */
using UnityEngine;

public class GUINetworkPlayerInfo : MonoBehaviour {
    public bool IS_TRIGGER;

    UITweener tweener;
    UILabel nameLabel;
    UILabel ratingLabel;
    UILabel titleLabel;

	public void Start() {
        Transform bg = transform.FindChild("Background");
        tweener = bg.GetComponent<UITweener>();
        nameLabel = bg.FindChild("Name").GetComponent<UILabel>();
        ratingLabel = bg.FindChild("RatingNum").GetComponent<UILabel>();
        titleLabel = bg.FindChild("Title").GetComponent<UILabel>();
        gameObject.SetActive(false);
	}
	
    public void Show(string name, int rating) {
        AudioManager.Instance.PlaySfx("NetworkMatchStart");
        GUIGame.Instance.DisableHUD();
        gameObject.SetActive(true);
        nameLabel.text = name;
        ratingLabel.text = rating.ToString();
        // The title key is LEVEL_ followed by the level number; for example, a level of 3 reads
        // the text for LEVEL_3.
        titleLabel.text = TextLoader.GetText("LEVEL_" + RatingLevels.GetRatingLevel(rating));
        tweener.PlayForward();
    }

    public void Cancel() {
        tweener.ResetToBeginning();
        tweener.enabled = false;
        gameObject.SetActive(false);
        nameLabel.text = string.Empty;
        ratingLabel.text = string.Empty;
        titleLabel.text = string.Empty;
    }
    
    public void OnShown() {
        if(IS_TRIGGER) {
            GameManager.Instance.ReadyWarning();
        }
        GUIGame.Instance.EnableHUD();
        tweener.ResetToBeginning();
        gameObject.SetActive(false);
        nameLabel.text = string.Empty;
        ratingLabel.text = string.Empty;
        titleLabel.text = string.Empty;
    }

}
