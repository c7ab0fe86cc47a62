/*
 * Title-screen character: the player shoots on a fresh press that is not on the GUI when Title
 * allows it, an early shot skips the wall opening, and the rival leaving its hit state starts the
 * arcade scene.
 */
using UnityEngine;

public class TitleCharacter : Character 
{
  public bool IS_PLAYER;
	
  public override void Update()
	{
    base.Update();
    if (IS_PLAYER)
    {
      if (Title.Instance.IsShootable() && TouchManager.Instance.Pressed && !TouchManager.Instance.TouchedGUI())
      {
        Shoot();
      }
    }
    else
    {
		  if (hasChangedFromState(AnimState.HIT))
		  {
			  Title.Instance.ToArcadeScene();
		  }
    }
	}
	
	public override bool IsShootable(float reactionMs)
	{		
		return !IS_PLAYER;
	}
	
	public override void Shoot()
	{
		base.Shoot();
		if (!Title.Instance.IsWallOpened())
			Title.Instance.Skip();
	}
	
	public override void Fire() 
	{
		base.Fire();
		if (IS_PLAYER)
			Title.Instance.OnFire();
	}
	
	public override void Hit() 
	{
    shake(0.35f, 400);
		base.Hit();
	}
} // TitleCharacter
