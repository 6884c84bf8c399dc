/*
 * Builds the start scene in code: it makes the objects that are kept across scenes from prefabs,
 * adds their components and hands them to InitScript. It then builds a loading canvas whose bar
 * GameLoadScript drives. Each object must exist before another object's field points to it, so the
 * steps run in order. The poster and PosterLoader come first, because both the close button and
 * the provider list need them.
 */
using UnityEngine;
using static SceneKit;

// The first scene: InitScript makes the kept objects from their prefabs; the loading screen shows
// Cockpit's progress and a tip, then loads the main menu.
public static class StartScene
{
	public const string Name = "StartScene";
	/// <summary>
	/// Build reads this only when it runs, so it must be set before the scene is built, as
	/// Scenes.RegisterAll does.
	/// </summary>
	public static bool TestMode;

	public static void Build()
	{
		MainCamera();
		GameObject scripts = Prefab("GameScripts");
		scripts.tag = "GameScripts";
		// The flag is copied into GamePlayData at this point, so later changes to
		// StartScene.TestMode do not reach it.
		scripts.AddComponent<GamePlayData>().testMode = TestMode;
		scripts.AddComponent<CanManager>();

		GameObject ads = Prefab("AdsManager");
		AdsManager adsManager = ads.AddComponent<AdsManager>();
		GameObject crossPromotion = Prefab("CrossPromotion");
		GameObject poster = UI("Poster", crossPromotion, null, 1080, 1920);
		poster.AddComponent<UnityEngine.UI.Image>();
		// The poster starts hidden; PosterLoader.showInterstitial shows it and ClosePoster hides
		// it again.
		poster.SetActive(false);
		crossPromotion.AddComponent<PosterLoader>().poster = poster;
		// The button calls ClosePoster on the PosterLoader added on the line above, so these two
		// lines cannot swap.
		UIButton("ClosePosterButton", poster, crossPromotion.GetComponent<PosterLoader>().ClosePoster);
		GameObject chartboost = Prefab("ChartboostManager");
		GameObject chartboostSdk = Prefab("ChartboostSDK");
		chartboostSdk.tag = "ChartboostSDK";
		chartboost.AddComponent<ChartboostManager>().chartboostSDK = chartboostSdk;
		// Each entry pairs a provider component with its enum tag. The second and fourth entries
		// reuse components already added above rather than adding new ones.
		adsManager.interProviders = new AdsManager.InterstitialProviders[]
		{
			Provider(Prefab("MyInMobiManager").AddComponent<MyInMobiManager>(), AdsManager.Providers.InMobi),
			Provider(chartboost.GetComponent<ChartboostManager>(), AdsManager.Providers.Chartboost),
			Provider(Prefab("AppLovinManager").AddComponent<AppLovinManager>(), AdsManager.Providers.Applovin),
			Provider(crossPromotion.GetComponent<PosterLoader>(), AdsManager.Providers.CrossPromotion)
		};
		BannerManager banner = Prefab("BannerManager").AddComponent<BannerManager>();
		banner.MillenialAgentObject = Prefab("MmediaAdAgent");
		banner.MillenialAgentObject.AddComponent<MmediaAdAgent>();
		banner.MillenialListenerObject = Prefab("MmediaAdListener");
		banner.MillenialListenerObject.AddComponent<MmediaAdListener>();
		adsManager.banner = banner;

		GameObject openIab = Prefab("OpenIABManager");
		openIab.tag = "OpenIABManager";
		openIab.AddComponent<OpenIABManager>();
		// InitScript receives the six objects made above; three of them are built through Kept.
		Obj("Init").AddComponent<InitScript>().initObjects = new GameObject[]
		{
			scripts, ads, Kept<FacebookManager>("FacebookManager"), Kept<GameServiceManager>("GameServiceManager"),
			openIab, Kept<EventListener>("EventListener")
		};

		GameObject canvas = CanvasRoot("LoadingCanvas");
		GameObject load = UI("GameLoad", canvas, null, 1080, 1920);
		load.AddComponent<Animator>();
		GameObject bar = UI("LoadingBar", load, null, 0, 40);
		// The bar starts 0 wide and 40 high, and sits 600 units below the panel's centre.
		bar.transform.localPosition = new Vector3(0, -600, 0);
		bar.AddComponent<UnityEngine.UI.Image>();
		// GameLoadScript is given the bar's RectTransform under the key "loadingBar".
		load.AddComponent<GameLoadScript>().Set("loadingBar", bar.GetComponent<RectTransform>());
	}

	/// <summary>
	/// Builds one provider entry from a component and its enum tag.
	/// </summary>
	static AdsManager.InterstitialProviders Provider(PromotionProvider manager, AdsManager.Providers name)
	{
		AdsManager.InterstitialProviders provider = new AdsManager.InterstitialProviders();
		provider.managerObject = manager;
		provider.nameEnum = name;
		return provider;
	}

	/// <summary>
	/// Instantiates the prefab, adds a T component and returns the GameObject so it can go into
	/// initObjects.
	/// </summary>
	static GameObject Kept<T>(string name) where T : Component
	{
		GameObject go = Prefab(name);
		go.AddComponent<T>();
		return go;
	}
}
