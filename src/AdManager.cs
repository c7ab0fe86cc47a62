/*
 * Creates the DirectTap ad provider on Awake and passes banner show and hide calls to it, ignoring
 * them when no provider exists. The first instance to wake becomes the static Instance.
 */
using UnityEngine;

public class AdManager : MonoBehaviour
{
    public AdInterface ad;

    private static AdManager instance;
    public static AdManager Instance
    {
        get { return instance; }
    }

    public void Awake()
    {
        if (!instance)
        {
            instance = this;
        }
        // Every instance builds and starts its own provider, even one that did not become
        // Instance.
        ad = new DirectTapInterface();
        ad.Init();
    }

    public void ShowBannerAd()
    {
        if (ad == null)
        {
            return;
        }
        ad.ShowBannerAd();
    }

    public void HideBannerAd()
    {

        if (ad == null)
        {
            return;
        }
        ad.HideBannerAd();
    }
}
