/*
 * Connects the game to the DirectTap Android SDK by calling static methods on the Java class
 * com.directtap.UnityWrapper and turning the SDK's string callbacks back into C# events. The
 * builder classes (Starter, FullScreen, FinishScreen, Icon, the banners and the Ads types) collect
 * settings into a Config and then call one private static bridge method each. Config serialises
 * those settings into a single-quoted JSON-like string before it crosses to Java. The Java side is
 * loaded lazily on first use and cached in one static field. Awake registers this GameObject's
 * name with the SDK so that its public DirectTapListener methods can receive callbacks, so one
 * instance must exist in the scene before the SDK reports anything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// Following resources has been used here to create components for Android part
// - http://answers.unity3d.com/questions/328166/unity-and-a-native-java-plugin.html
// - http://catlikecoding.com/unity/tutorials/mobile-integration/

public class DirectTapPluginAndroid: MonoBehaviour
{
    
    /// <summary>
    /// Orientation codes for full-screen ads. ConvertToJSON only writes 1, 2 or 3, so any other
    /// non-zero value is dropped from the output.
    /// </summary>
    public const int FullScreenOrientationAuto = 1;
    public const int FullScreenOrientationPortrait = 2;
    public const int FullScreenOrientationLandscape = 3;
    
    /// <summary>
    /// These strings keep their own single quotes because ConvertToJSON appends them as values
    /// without adding quotes. Only these two values pass its orientation check.
    /// </summary>
    public const string IconOrientationHorizontal = "'horizontal'";
    public const string IconOrientationVertical = "'vertical'";
    
    /// <summary>
    /// ConvertToJSON accepts an icon position only if it equals one of these eight strings.
    /// ChangeIconPosition passes its argument to the SDK without any check.
    /// </summary>
    public const string IconPositionTop = "'top'";
    public const string IconPositionBottom = "'bottom'";
    public const string IconPositionLeft = "'left'";
    public const string IconPositionRight = "'right'";
    public const string IconPositionTopLeft = "'top-left'";
    public const string IconPositionTopRight = "'top-right'";
    public const string IconPositionBottomLeft = "'bottom-left'";
    public const string IconPositionBottomRight = "'bottom-right'";

    /// <summary>
    /// Banner positions are not checked against these values by ConvertToJSON. Callers must pass
    /// one of these quoted strings themselves or the text goes to the SDK unchanged.
    /// </summary>
    public const string BannerPositionTop = "'top'";
    public const string BannerPositionBottom = "'bottom'";
    
    /// <summary>
    /// Banner type codes. Each is sent as the first argument of the banner calls, and each banner
    /// subclass fixes one of them for both its Show and its static members.
    /// </summary>
    private const int TypeBanner = 3;
    private const int TypeLargeBanner = 4;
    private const int TypeLandscapeBanner = 5;
    
    /// <summary>
    /// Codes sent to getAds, one for each Ads subclass.
    /// </summary>
    private const int TypeAdsIcon = 11;
    private const int TypeAdsRectangle = 12;
    private const int TypeAdsBanner = 13;
    private const int TypeAdsLargeBanner = 14;
    private const int TypeAdsLandscapeBanner = 15;

    /// <summary>
    /// Values handed to onShowNotPossible. When the SDK's cause string cannot be parsed, handlers
    /// receive ShowErrorNoApplication (0).
    /// </summary>
    public const int ShowErrorNoApplication = 0;
    public const int ShowErrorGUI = 1;
    public const int ShowNoticeAppliAllInstalled = 2;
	public const int ShowNoticeNotLoaded = 3; // means DirectTap wasn't initialized with Start() yet

	/// <summary>
	/// Values handed to onFailedToReceiveAds. When parsing fails, GetErrorNoApplication (0) is
	/// used.
	/// </summary>
	public const int GetErrorNoApplication = 0;
	public const int GetNoticeAppliAllInstalled = 2;
    
    /// <summary>
    /// Values handed to onDismiss. An unparsable cause is reported as DismissCloseButton (1), not
    /// 0.
    /// </summary>
    public const int DismissBackButton = 0;  
    public const int DismissCloseButton = 1;
    public const int DismissFinishButton = 2;
    public const int DismissOutside = 3;
    public const int DismissOpenUrl = 4;
    public const int DismissDownload = 5;
    public const int DismissMethodCall = 6;  

    /// <summary>
    /// Cached Java class handle. It stays null until the DirectTap property is first read, and
    /// every bridge call goes through that property.
    /// </summary>
    private static AndroidJavaClass directTap;   
    /// <summary>
    /// Read only by DirectTapListenerOnShowNotPossibleOnFinish. It receives the parsed cause, and
    /// returning false keeps the app from quitting. If it is left null, the app always quits in
    /// that case.
    /// </summary>
    public static Func<int, bool> isQuitOnShowNotPossible;

    // NOTE: Our main problem was that s method of DirectTap Unity Wrapper is called when 
    // our object isn't instantiated, AndroidJavaProxy didn't work. The ideal will be to 
    // instantiate singleton directly from DirectTap Unity Wrapper

    // when we launch a ShowAds with a Finish context, the action to play when user as Quit the game
    // is delegate to the user. Main Activiy cant launch Quit Action because it can't know usefull quit action for sure.

    public static event Action onStartWaiting;
    /// <summary>
    /// The events are static, so subscriptions survive the loss of this instance and must be
    /// removed by their owners. They are raised only by the listener methods below, and each raise
    /// first checks for null, so having no subscriber is silent.
    /// </summary>
    public static event Action onShow;
    public static event Action<int> onShowNotPossible;
    public static event Action<int> onDismiss;
    public static event Action<List<DirectTapAd>> onReceiveAds;
    public static event Action<int> onFailedToReceiveAds;
    
    /* Internal use */
    
    private static AndroidJavaClass DirectTap
    {
        // Creates the AndroidJavaClass on first access and reuses it afterwards. In the editor
        // this is still reached if a builder is used, because only Awake checks the platform.
        get 
        {
            if(directTap == null)
            {
                Debug.Log ("DIRECTTAP_UNITY Loading DirectTap Unity wrapper");
                directTap = new AndroidJavaClass("com.directtap.UnityWrapper");
            }
            return directTap;
        }
    }
    
    /// <summary>
    /// Runs only on a real Android device. Renaming the GameObject to the class name and
    /// registering that name lets the SDK address this object's public listener methods, as the log
    /// line states. DontDestroyOnLoad keeps the receiver alive across scene loads; without it,
    /// callbacks after a scene change would have no target.
    /// </summary>
    private void Awake()
    {
        if (Application.platform == RuntimePlatform.Android && !Application.isEditor)
        {            
			gameObject.name = GetType().ToString();
            SetCallbackHandler(gameObject.name);        
            Debug.Log ("DIRECTTAP_UNITY Wrapper sends message to " + gameObject.name);
            DontDestroyOnLoad(this);
        }
    }
    
    /// <summary>
    /// The SDK stores this name and uses it for later callbacks, so it has to be sent before any
    /// show or get request that expects a listener reply.
    /// </summary>
    private static void SetCallbackHandler(string handlerName)
    {
        DirectTap.CallStatic("setHandlerName", handlerName);
    }
    
    /// <summary>
    /// A null config sends null to Java. A config with nothing set sends an empty string, because
    /// ConvertToJSON returns string.Empty rather than null. Starter always passes a non-null
    /// Config.
    /// </summary>
    private static void Start(string applicationCode, Config config, bool testMode)
    {
        string jsonString = null;
        if(config != null)
        {
             jsonString = config.ConvertToJSON();
        }
        DirectTap.CallStatic("start", applicationCode, jsonString, testMode);
    }
    
    /// <summary>
    /// Both flags are passed to the SDK unchanged. FullScreen and FinishScreen default both to
    /// false unless their setters are called.
    /// </summary>
    private static void ShowFullScreen(bool useListener, bool noWait)
    {
        DirectTap.CallStatic("showFullScreen", useListener, noWait);
    }
    
    private static void ShowFinishScreen(bool useListener, bool noWait)
    {
        DirectTap.CallStatic("showFinishScreen", useListener, noWait);
    }

    /// <summary>
    /// Full-screen and finish-screen ads share one Java dismiss call. onFinish is true only when
    /// the call comes from FinishScreen.Dismiss.
    /// </summary>
    private static void DismissFullScreen(bool onFinish)
    {
        DirectTap.CallStatic("dismissFullScreen", onFinish);        
    }

    /// <summary>
    /// Same null and empty handling as Start. Icon always supplies a Config, so the SDK receives
    /// either an empty string or a braced list.
    /// </summary>
    private static void ShowIcon(Config config)
    {
        string jsonString = null;
        if(config != null)
        {
            jsonString = config.ConvertToJSON();
        }
        DirectTap.CallStatic("showIcon", jsonString);
    }
    
    private static void DismissIcon()
    {
        DirectTap.CallStatic("dismissIcon");
    }

    private static void MakeIconVisible(bool visible)
    {
        DirectTap.CallStatic("makeIconVisible", visible);
    }
    
    /// <summary>
    /// The position is sent as given, so it should be one of the quoted IconPosition constants.
    /// </summary>
    private static void ChangeIconPosition(string iconPosition)
    {
        DirectTap.CallStatic("changeIconPosition", iconPosition);
    }

    private static void RefreshIcon()
    {
        DirectTap.CallStatic("refreshIcon");
    }
       
    /// <summary>
    /// typeBanner comes from the calling subclass (3, 4 or 5). The settings come from that
    /// instance's Config.
    /// </summary>
    private static void ShowBanner(int typeBanner, Config config)
    {
        string jsonString = null;
        if(config != null)
        {
            jsonString = config.ConvertToJSON();
        }
        DirectTap.CallStatic("showBanner", typeBanner, jsonString);
    }
    
    private static void DismissBanner(int typeBanner)
    {
        DirectTap.CallStatic("dismissBanner", typeBanner);
    }

    private static void MakeBannerVisible(int typeBanner, bool visible)
    {
        DirectTap.CallStatic("makeBannerVisible", typeBanner, visible);
    }

    private static void ChangeBannerPosition(int typeBanner, string bannerPosition)
    {
        DirectTap.CallStatic("changeBannerPosition", typeBanner, bannerPosition);
    }
    
    private static void RefreshBanner(int typeBanner)
    {
        DirectTap.CallStatic("refreshBanner", typeBanner);
    }
    
    /// <summary>
    /// Only starts the request. The ad list or a failure code comes back later through
    /// DirectTapListenerOnReceiveAds or DirectTapListenerOnFailedToReceiveAds.
    /// </summary>
    private static void Get(int typeAds, Config config)
    {
        string jsonString = null;
        if(config != null)
        {
            jsonString = config.ConvertToJSON();
        }
        DirectTap.CallStatic("getAds", typeAds, jsonString);
    }

    /// <summary>
    /// Holds every optional setting in one place. Zero, null and false all mean not set. Each
    /// builder fills only the fields it exposes, and ConvertToJSON writes only the fields that are
    /// set.
    /// </summary>
    protected class Config {

        protected const string JsonKeyFullScreenOrientation = "'fullscreenOrientation'";
        protected const string JsonKeyIconOrientation = "'iconOrientation'";
        protected const string JsonKeyIconPosition = "'iconPosition'";
        protected const string JsonKeyIconSize = "'iconSize'";
        protected const string JsonKeyIconNumber = "'iconNumber'";
        protected const string JsonKeyBannerPosition = "'bannerPosition'";
        protected const string JsonKeyBannerFitScreenWidth = "'bannerFitScreenWidth'";
        protected const string JsonKeyRefreshTimeInterval = "'refreshTimeInterval'";
        protected const string JsonKeyAdNumber = "'adNumber'";

        public int fullScreenOrientation;        
        public string iconOrientation;
        public string iconPosition;
        public int iconNumber;
        public int iconSize;
		public string bannerPosition;
        public bool bannerFitScreenWidth;
        public long refreshTimeInterval;
        public int adNumber;
        
        public string ConvertToJSON()
        {
            // The opening brace is added if any field differs from its default, and the closing
            // brace whenever the string is non-empty. So if only rejected values are set, such as
            // fullScreenOrientation 7, the result is "{}".
            string jsonWanted = string.Empty;
            if(fullScreenOrientation != 0 || iconOrientation != null || iconPosition != null ||
                iconNumber != 0 || iconSize != 0 || bannerPosition != null || bannerFitScreenWidth || refreshTimeInterval != 0 || adNumber != 0)
            {
                jsonWanted += "{";
            }
            // Example: fullScreenOrientation 2 and iconSize 64 give "{'fullscreenOrientation':2,
            // 'iconSize':64}".
            if(fullScreenOrientation == DirectTapPluginAndroid.FullScreenOrientationAuto || fullScreenOrientation == DirectTapPluginAndroid.FullScreenOrientationPortrait ||
                fullScreenOrientation == DirectTapPluginAndroid.FullScreenOrientationLandscape)
            {
                jsonWanted += JsonKeyFullScreenOrientation + ":" + fullScreenOrientation;
            }
            if(iconOrientation != null) 
            {
                if(iconOrientation.Equals(DirectTapPluginAndroid.IconOrientationHorizontal) || iconOrientation.Equals(DirectTapPluginAndroid.IconOrientationVertical))
                {
                    // Length > 1 means something follows the opening "{", so a comma is needed.
                    // Right after "{" the length is exactly 1, and the first entry gets no comma.
                    jsonWanted +=  (jsonWanted.Length > 1 ? ", " : string.Empty) + JsonKeyIconOrientation + ":" + iconOrientation;
                }
            }
            if(iconPosition != null)
            {
                var values = new[]{ DirectTapPluginAndroid.IconPositionTop, DirectTapPluginAndroid.IconPositionBottom, DirectTapPluginAndroid.IconPositionLeft,
                    DirectTapPluginAndroid.IconPositionRight, DirectTapPluginAndroid.IconPositionTopLeft,DirectTapPluginAndroid.IconPositionTopRight,
                    DirectTapPluginAndroid.IconPositionBottomLeft, DirectTapPluginAndroid.IconPositionBottomRight};
                if(values.Contains(iconPosition))
                {
                    jsonWanted += (jsonWanted.Length > 1 ? ", " : string.Empty) + JsonKeyIconPosition + ":" + iconPosition;
                }
            }
            if(iconNumber != 0)
            {
                jsonWanted += (jsonWanted.Length > 1 ? ", " : string.Empty) + JsonKeyIconNumber + ":" + iconNumber;
            }
            if(iconSize != 0)
            {
                jsonWanted += (jsonWanted.Length > 1 ? ", " : string.Empty) + JsonKeyIconSize + ":" + iconSize;
            }
            // Unlike icon position, any non-null banner position is written as it stands.
            if(bannerPosition != null)
            {
                jsonWanted +=  (jsonWanted.Length > 1 ? ", " : string.Empty) + JsonKeyBannerPosition + ":" + bannerPosition;
            }
            // The value is written as the quoted text 'true' rather than a bare boolean. A false
            // value is left out entirely.
            if(bannerFitScreenWidth)
            {
                jsonWanted +=  (jsonWanted.Length > 1 ? ", " : string.Empty) + JsonKeyBannerFitScreenWidth + ":'true'";
            }
            if(refreshTimeInterval != 0)
            {
                jsonWanted += (jsonWanted.Length > 1 ? ", " : string.Empty) + JsonKeyRefreshTimeInterval + ":" + refreshTimeInterval;
            }
            if(adNumber != 0)
            {
                jsonWanted += (jsonWanted.Length > 1 ? ", " : string.Empty) + JsonKeyAdNumber + ":" + adNumber;
            }
            // Adds the closing brace only when the opening brace was added. With no settings the
            // method returns an empty string.
            if(jsonWanted.Length > 0)
            {
                jsonWanted += "}";
            }
            return jsonWanted;
        }
    }
    
    /* Object methods (so to say)*/
    
    #region Listener
    
    public void DirectTapListenerOnStartWaiting()
    {
        if (onStartWaiting != null)
            onStartWaiting ();
    }

    public void DirectTapListenerOnShow()
    {
        if (onShow != null)
            onShow ();
    }
                
    public void DirectTapListenerOnShowNotPossibleOnFinish(string cause)
    {
        Debug.Log ("DIRECTTAP_UNITY Wrapper called onShowNotPossible in finish context : cause [" + cause + "]");
        // The cause is reported to onShowNotPossible, with 0 as the fallback when it does not parse.
        if (onShowNotPossible != null)
        {
            int parsedCause;
            try
            {
                parsedCause = Convert.ToInt32(cause);
            }   
            catch 
            {
                Debug.Log("DIRECTTAP_UNITY Wrapper sends an incorrect cause ["+cause+"]");
                parsedCause = DirectTapPluginAndroid.ShowErrorNoApplication;
            }
            onShowNotPossible(parsedCause);
        }

        // Quitting is the default. It is skipped only when isQuitOnShowNotPossible exists, the
        // cause parses, and the delegate returns false. Example: cause "3" with a delegate that
        // returns false for 3 keeps the game running, while cause "x" always quits.
        bool quitValue = true;
        if (isQuitOnShowNotPossible != null)
        {
            try
            {
                quitValue = isQuitOnShowNotPossible(Convert.ToInt32(cause));
            }   
            catch 
            {
                Debug.Log("DIRECTTAP_UNITY Wrapper sends an incorrect cause ["+cause+"]");
            }
        }

        if (quitValue)
            Application.Quit ();
    }

    public void DirectTapListenerOnShowNotPossible(string cause)
    {
        // Same parsing and fallback as the finish variant, but it never quits the application.
        if (onShowNotPossible != null)
        {
            int parsedCause;
            try
            {
                parsedCause = Convert.ToInt32(cause);
            }   
            catch 
            {
                Debug.Log("DIRECTTAP_UNITY Wrapper sends an incorrect cause ["+cause+"]");
                parsedCause = DirectTapPluginAndroid.ShowErrorNoApplication;
            }
            onShowNotPossible(parsedCause);
        }
    }
    
    public void DirectTapListenerOnDismiss(string cause)
    {     
        // Parses the dismiss cause. If parsing fails, subscribers get DismissCloseButton.
        if (onDismiss != null)
        {
            int parsedCause;
            try
            {
                parsedCause = Convert.ToInt32(cause);
            }   
            catch 
            {
                Debug.Log("DIRECTTAP_UNITY Wrapper sends an incorrect cause ["+cause+"]");
                parsedCause = DirectTapPluginAndroid.DismissCloseButton;
            }
            onDismiss(parsedCause);
        }
    }
    
    // Related to AdsHandler

    public void DirectTapListenerOnReceiveAds(string dtAdsJsonString)
    {
        // The Java list is built only when someone listens, because parsing the JSON and wrapping
        // every element costs bridge calls that would otherwise be wasted.
        if (onReceiveAds != null)
        {
            // The SDK parses its own JSON into a Java list. Each element is read through size and
            // get and copied into a DirectTapAd, so the C# list has the same order as the Java
            // list.
            AndroidJavaObject listAndroidDirectTapAd = DirectTap.CallStatic<AndroidJavaObject> ("buildListAdFromJson", dtAdsJsonString);
            List<DirectTapAd> unityDirectTapAds = new List<DirectTapAd> ();
            int size = listAndroidDirectTapAd.Call<int>("size");
            for (int i = 0; i<size; i++) {
                AndroidJavaObject androidDirectTapAd = listAndroidDirectTapAd.Call<AndroidJavaObject>("get", i);
                unityDirectTapAds.Add(new DirectTapAd(androidDirectTapAd));
                androidDirectTapAd.Dispose();
            }
            listAndroidDirectTapAd.Dispose();
            onReceiveAds (unityDirectTapAds);
        }
    }
    
    /// <summary>
    /// Copies one ad out of its Java object at construction time, so later reads make no bridge
    /// calls.
    /// </summary>
    public class DirectTapAd
    {
        // Use Java object to easily tap a DirectTap ad (not necessary but could as well be)
        private readonly int CampaignId;
        /// <summary>
        /// These private fields are kept only so that Tap can send them back to the SDK.
        /// </summary>
        private readonly string DownloadUrl;
        private readonly int CampaignType;
        private readonly string Data;
        private readonly string ImpressionId;
        
        // Data Model
        public readonly string Name;
        public readonly string Description;
        public readonly string Category;
        public readonly string PackageName;
        public readonly string ImageUrl;
        public readonly string Rating;
        public readonly string RatingImageUrl;
        public readonly List<string> ScreenShotUrlList;

        /// <summary>
        /// Each getter is called once. A Java null string arrives as a C# null.
        /// </summary>
        public DirectTapAd(AndroidJavaObject androidDirectTapAd)
        {
            CampaignId = androidDirectTapAd.Call<int>("getCampaignId");
            DownloadUrl = androidDirectTapAd.Call<string>("getDownloadUrl");
            CampaignType = androidDirectTapAd.Call<int>("getCampaignType");
            Data = androidDirectTapAd.Call<string>("getData");
            ImpressionId = androidDirectTapAd.Call<string>("getImpressionId");

            Name = androidDirectTapAd.Call<string>("getName");
            Description = androidDirectTapAd.Call<string>("getDescription");
            Category = androidDirectTapAd.Call<string>("getCategory");
            PackageName = androidDirectTapAd.Call<string>("getPackageName");
            ImageUrl = androidDirectTapAd.Call<string>("getImageUrl");
            Rating = androidDirectTapAd.Call<string>("getRating");
            RatingImageUrl = androidDirectTapAd.Call<string>("getRatingImageUrl");
            
            ScreenShotUrlList = new List<string>();
            // The screenshot URLs are copied one by one into a C# list, keeping their index order.
            AndroidJavaObject androidScreenShotUrlList = androidDirectTapAd.Call<AndroidJavaObject>("getListScreenShotsUrl");
            int size = androidScreenShotUrlList.Call<int>("size");
            for(int i=0; i<size; i++)
            {
                ScreenShotUrlList.Add(androidScreenShotUrlList.Call<string>("get", i));
            }            
            androidScreenShotUrlList.Dispose();
        }

        public void Tap()
        {
            // Sends the stored campaign fields back to the SDK in the order tapAds expects. It
            // does not need the Java object, which is why only copies are kept.
            DirectTap.CallStatic("tapAds", DownloadUrl, CampaignId, PackageName, ImpressionId, CampaignType, Data);
        }
    }

    public void DirectTapListenerOnFailedToReceiveAds(string cause)
    {     
        // A failure code that cannot be parsed is reported as GetErrorNoApplication.
        if (onFailedToReceiveAds != null)
        {
            int parsedCause;
            try
            {
                parsedCause = Convert.ToInt32(cause);
            }   
            catch
            {
                Debug.Log("DIRECTTAP_UNITY Wrapper sends an incorrect cause ["+cause+"]");
                parsedCause = DirectTapPluginAndroid.GetErrorNoApplication;
            }
            onFailedToReceiveAds(parsedCause);
        }
    }
    
    #endregion

    #region DTSDK implementation
    
    // Main
    public class Starter {
        
        /// <summary>
        /// testMode stays false unless SetTestMode is called. The Config exists from construction,
        /// so Start never sends a null config.
        /// </summary>
        private string applicationCode;
        private bool testMode;
        private Config configuration = new Config();

        /// <summary>
        /// Every setter returns this, which allows chained calls such as new
        /// Starter(code).SetIconSize(64).Start().
        /// </summary>
        public Starter(string applicationCode) 
        {
            this.applicationCode = applicationCode;
        }
      
        public Starter SetFullScreenOrientation(int fullScreenOrientation)
        {
            configuration.fullScreenOrientation = fullScreenOrientation;
            return this;
        }
        
        public Starter SetIconOrientation(string iconOrientation)
        {
            configuration.iconOrientation = iconOrientation;
            return this;
        }
        
        public Starter SetIconPosition(string iconPosition)
        {
            configuration.iconPosition = iconPosition;
            return this;
        }
        
        public Starter SetIconSize(int iconSize)
        {
            configuration.iconSize = iconSize;
            return this;
        }
        
        public Starter SetIconNumber(int iconNumber)
        {
            configuration.iconNumber = iconNumber;
            return this;
        }

        public Starter SetTestMode(bool testMode)
        {
            this.testMode = testMode;
            return this;
        }

        public void Start()
        {
            // Nested classes may call the outer class's private static bridge methods directly.
            DirectTapPluginAndroid.Start(applicationCode, configuration, testMode);
        }
    }

    // Full Screen
    public class FullScreen {
        
        /// <summary>
        /// Both flags default to false, which is what Show sends if the setters are never called.
        /// </summary>
        bool useListener;
        bool noWait;

        public FullScreen()
        {
        }
      
        public FullScreen SetUseListener(bool useListener)
        {
            this.useListener = useListener;
            return this;
        }

        public FullScreen SetNoWait(bool noWait)
        {
            this.noWait = noWait;
            return this;
        }
        
        public void Show()
        {
            DirectTapPluginAndroid.ShowFullScreen(useListener, noWait);
        }

        public static void Dismiss()
        {
            // false marks a plain full-screen dismissal, as opposed to the finish-screen path.
            DirectTapPluginAndroid.DismissFullScreen(false);
        }
    }
    
    // Finish Screen
    public class FinishScreen {
        
        bool useListener;
        bool noWait;
        
        public FinishScreen()
        {
        }
        
        public FinishScreen SetUseListener(bool useListener)
        {
            this.useListener = useListener;
            return this;
        }
        
        public FinishScreen SetNoWait(bool noWait)
        {
            this.noWait = noWait;
            return this;
        }
        
        public void Show()
        {
            DirectTapPluginAndroid.ShowFinishScreen(useListener, noWait);
        }

        public static void Dismiss()
        {
            // Uses the same Java dismiss call as FullScreen, with onFinish set to true.
            DirectTapPluginAndroid.DismissFullScreen(true);
        }
    }
    
    // Icon
    public class Icon {
        
        /// <summary>
        /// Filled only by this builder's setters. Each new Icon starts from default settings.
        /// </summary>
        private Config configuration = new Config();

        public Icon()
        {
        }
      
        public Icon SetIconOrientation(string iconOrientation)
        {
            configuration.iconOrientation = iconOrientation;
            return this;
        }
        
        public Icon SetIconPosition(string iconPosition)
        {
            configuration.iconPosition = iconPosition;
            return this;
        }
        
        public Icon SetIconSize(int iconSize)
        {
            configuration.iconSize = iconSize;
            return this;
        }
        
        public Icon SetIconNumber(int iconNumber)
        {
            configuration.iconNumber = iconNumber;
            return this;
        }
               
        public Icon SetRefreshTimeInterval(long refreshTimeInterval)
        {
            configuration.refreshTimeInterval = refreshTimeInterval;
            return this;
        }
                 
        public void Show()
        {
            // The SDK receives this instance's settings. The static members below act on whatever
            // icon the SDK is already showing.
            DirectTapPluginAndroid.ShowIcon(configuration);
        }
        
        public static void Dismiss()
        {
            DirectTapPluginAndroid.DismissIcon();
        }
        
        public static void MakeVisible(bool visible)
        {
            DirectTapPluginAndroid.MakeIconVisible(visible);
        }
        
        public static void ChangePosition(string iconPosition)
        {
            DirectTapPluginAndroid.ChangeIconPosition(iconPosition);
        }
        
        public static void Refresh()
        {
            DirectTapPluginAndroid.RefreshIcon();
        }
    }

    // Banners
    
    public abstract class BannerBase {
        
        /// <summary>
        /// Each instance owns its own Config, so settings on one banner object never affect
        /// another.
        /// </summary>
        private Config configuration = new Config();
        /// <summary>
        /// The initializer is always overwritten by the constructor's typeBanner.
        /// </summary>
        private int typeBanner = TypeBanner;

        public BannerBase(int typeBanner)
        {
            this.typeBanner = typeBanner;
        }

        /// <summary>
        /// Setters return BannerBase, not the subclass, so a chain can reach Show but not the
        /// subclass's static members.
        /// </summary>
        public BannerBase SetBannerFitScreenWidth(bool bannerFitScreenWidth)
        {
            configuration.bannerFitScreenWidth = bannerFitScreenWidth;
            return this;
        }
        
        public BannerBase SetBannerPosition(string bannerPosition)
        {
            configuration.bannerPosition = bannerPosition;
            return this;
        }
        
        public BannerBase SetRefreshTimeInterval(long refreshTimeInterval)
        {
            configuration.refreshTimeInterval = refreshTimeInterval;
            return this;
        }

        public void Show()
        {
            DirectTapPluginAndroid.ShowBanner(typeBanner, configuration);
        }
    }

    /// <summary>
    /// Fixes TypeBanner (3) for Show and for every static call below.
    /// </summary>
    public class Banner : BannerBase {

        public Banner() : base(TypeBanner)
        {
        }

        public static void Dismiss()
        {
            DirectTapPluginAndroid.DismissBanner(TypeBanner);
        }
        
        public static void MakeVisible(bool visible)
        {
            DirectTapPluginAndroid.MakeBannerVisible(TypeBanner, visible);
        }
        
        public static void ChangePosition(string bannerPosition)
        {
            DirectTapPluginAndroid.ChangeBannerPosition(TypeBanner, bannerPosition);
        }
        
        public static void Refresh()
        {
            DirectTapPluginAndroid.RefreshBanner(TypeBanner);
        }
    }
   
    /// <summary>
    /// Same as Banner, but uses TypeLargeBanner (4).
    /// </summary>
    public class LargeBanner : BannerBase {

        public LargeBanner() : base(TypeLargeBanner)
        {
        }

        public static void Dismiss()
        {
            DirectTapPluginAndroid.DismissBanner(TypeLargeBanner);
        }

        public static void MakeVisible(bool visible)
        {
            DirectTapPluginAndroid.MakeBannerVisible(TypeLargeBanner, visible);
        }
        
        public static void ChangePosition(string bannerPosition)
        {
			DirectTapPluginAndroid.ChangeBannerPosition(TypeLargeBanner, bannerPosition);
        }
        
        public static void Refresh()
        {
            DirectTapPluginAndroid.RefreshBanner(TypeLargeBanner);
        }
    }

    /// <summary>
    /// Same as Banner, but uses TypeLandscapeBanner (5).
    /// </summary>
    public class LandscapeBanner : BannerBase {

        public LandscapeBanner() : base(TypeLandscapeBanner)
        {
        }
        
        public static void Dismiss()
        {
            DirectTapPluginAndroid.DismissBanner(TypeLandscapeBanner);
        }
        
        public static void MakeVisible(bool visible)
        {
            DirectTapPluginAndroid.MakeBannerVisible(TypeLandscapeBanner, visible);
        }
        
        public static void ChangePosition(string bannerPosition)
        {
			DirectTapPluginAndroid.ChangeBannerPosition(TypeLandscapeBanner, bannerPosition);
        }
        
        public static void Refresh()
        {
            DirectTapPluginAndroid.RefreshBanner(TypeLandscapeBanner);
        }
    }

    // Ads

    public abstract class Ads {
        
        /// <summary>
        /// Holds only adNumber. The type code is fixed by each subclass.
        /// </summary>
        private Config configuration = new Config();
        private int typeAds;

        public Ads(int typeAds)
        {
            this.typeAds = typeAds;
        }

        public Ads SetAdNumber(int adNumber)
        {
            configuration.adNumber = adNumber;
            return this;
        }

        public void Get()
        {
            // Makes no check for a subscriber. Results arrive through the static events, so
            // onReceiveAds or onFailedToReceiveAds should be subscribed before calling this.
            DirectTapPluginAndroid.Get(typeAds, configuration);
        }
    }

    public class AdsIcon : Ads {
        
        /// <summary>
        /// Each Ads subclass only supplies its type code (11 to 15) to the base constructor.
        /// </summary>
        public AdsIcon() : base(TypeAdsIcon)
        {
        }
    }

    public class AdsRectangle : Ads {
        
        public AdsRectangle() : base(TypeAdsRectangle)
        {
        }
    }
    
    public class AdsBanner : Ads {
        
        public AdsBanner() : base(TypeAdsBanner)
        {
        }
    }

    public class AdsLargeBanner : Ads {
        
        public AdsLargeBanner() : base(TypeAdsLargeBanner)
        {
        }
    }
    
    public class AdsLandscapeBanner : Ads {
        
        public AdsLandscapeBanner() : base(TypeAdsLandscapeBanner)
        {
        }
    }
    #endregion
}
