/// <summary>
/// Contract for an ad provider: set it up once with Init, then show or hide a banner.
/// </summary>
public abstract class AdInterface 
{
	public abstract void Init ();
	public abstract void ShowBannerAd ();
	public abstract void HideBannerAd ();
}
