/*
 * Implements the ad contract over the DirectTap Android plugin. Init starts the SDK with the
 * application code and fixed icon position, orientation and test mode, Show builds a bottom
 * banner, and Hide dismisses it.
 */
using static DirectTapPluginAndroid;

public class DirectTapInterface : AdInterface
{
	
    private const string APPLICATION_CODE = "YOUR_DIRECTTAP_APPLICATION_CODE";
    private const bool TEST_MODE = false;

    public DirectTapInterface()
    {
    }

    public override void Init()
    {
        new Starter(APPLICATION_CODE)
            .SetIconPosition(IconPositionBottomRight)
            .SetFullScreenOrientation(FullScreenOrientationPortrait)
            .SetTestMode(TEST_MODE)
            .Start();
    }

    public override void ShowBannerAd()
    {
        // Show a banner on the bottom.
        new Banner()
            .SetBannerPosition(BannerPositionBottom)
            .Show();
    }

    public override void HideBannerAd()
    {
        Banner.Dismiss();
    }
}
