/*
 * Tween control enums: play direction, when to disable or enable a target, and which UI event
 * triggers the tween.
 */
namespace AnimationOrTween
{
  /// <summary>
  /// Reverse, Toggle and Forward map to -1, 0 and 1, matching DisableCondition's reverse and
  /// forward values.
  /// </summary>
  public enum Direction
  {
    Reverse = -1,
    Toggle = 0,
    Forward = 1,
  }

  public enum DisableCondition
  {
    DisableAfterReverse = -1,
    DoNotDisable = 0,
    DisableAfterForward = 1,
  }

  public enum EnableCondition
  {
    DoNothing = 0,
    EnableThenPlay = 1,
  }

  public enum Trigger
  {
    OnClick,
    OnHover,
    OnPress,
    OnHoverTrue,
    OnHoverFalse,
    OnPressTrue,
    OnPressFalse,
    OnActivate,
    OnActivateTrue,
    OnActivateFalse,
    OnDoubleClick,
    OnSelect,
    OnSelectTrue,
    OnSelectFalse,
  }
}
