/*
 * Shows the kill count. After Init it polls PlayerMananger.Instance.TotalKills every frame and
 * replays its tween whenever the count changes.
 */
using UnityEngine;

public class GUIKillCounter : MonoBehaviour {
    private UILabel label;
    private UITweener tweener;
    private int prevKillCount;
    private bool fake;

    public void Init() {
        label = GetComponentInChildren<UILabel>();
        tweener = GetComponentInChildren<UITweener>();
        prevKillCount = PlayerMananger.Instance.TotalKills;
        label.text = string.Format(TextLoader.GetText("KILLS"), prevKillCount);
    }

    /// <summary>
    /// Forces the next Update to redraw the label and replay the tween once, even when the count
    /// has not changed.
    /// </summary>
    public void FakeOut() {
        fake = true;
    }
    
    public void Update() {    
        int kills = PlayerMananger.Instance.TotalKills;
        if(prevKillCount != kills || fake) {
            label.text = string.Format(TextLoader.GetText("KILLS"), kills);
            prevKillCount = kills;
            fake = false;
            tweener.ResetToBeginning();
            tweener.PlayForward();
        }
    }
}
