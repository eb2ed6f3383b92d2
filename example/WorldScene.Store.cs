using UnityEngine;
using static BeastQuest.Example.SceneKit;

namespace BeastQuest.Example
{
	// The store, ads and social objects of a world: the persistent store and social managers, the store popup with its
	// sections, the HUD's store button, the generic HUD's share popup, the title's news and cross promotion.
	public static partial class WorldScene
	{
		public static readonly Vector2 StoreButtonPos = new Vector2(1040f, 680f);
		public static readonly Vector2 StoreCloseButtonPos = new Vector2(1200f, 660f);
		// Tab1..Tab4: gems, coins, helpers, packs.
		public static readonly Vector2[] StoreTabPos = { new Vector2(240f, 620f), new Vector2(480f, 620f), new Vector2(720f, 620f), new Vector2(960f, 620f) };
		public static readonly Vector2 ShareButtonPos = new Vector2(540f, 250f);
		public static readonly Vector2 ShareCloseButtonPos = new Vector2(740f, 250f);
		public static readonly Vector2 CrossPromotionButtonPos = new Vector2(100f, 620f);
		public const string ShareURL = "http://share.example/beastquest";
		public const string NewsURL = "http://news.example/beastquest/1";

		// The buy button of a section's i-th product (the section's buttons share these points: one section shows at a time).
		public static Vector2 StoreProductPos(int i)
		{
			return new Vector2(160f + i * 190f, 300f);
		}

		static partial void AddStore(World w)
		{
			EnsureStoreManagers();
			w.GameManagers.GetComponent<NorronorNewsManager>().News = new[] { new NorronorNewsManager.NewsItem { id = "1", url = NewsURL } };
			AddStorePopup(w);
			UIGenericHUD gh = w.UI.GetComponentInChildren<UIGenericHUD>(true);	// made by the quests area
			AddSharePopup(gh);
			Button("StoreButton", w.HUD.TopStatusBar.transform, StoreButtonPos, gh.gameObject, "OpenStore");
			AddCrossPromotion(w);
		}

		// The managers kept across scenes, made once, like the DataLoader. The social service before the platform
		// achievements (these report at once what is due when they load); CountryChecker's target countries: the UK and the US.
		static void EnsureStoreManagers()
		{
			if (GameObject.Find("StoreManagers") != null)
			{
				return;
			}
			GameObject go = Obj("StoreManagers", null, typeof(BeastQuest_InAppManager), typeof(VideoAdsManager), typeof(BeastQuest_CoinsServiceManager),
				typeof(BeastQuest_Social), typeof(GameCenterAchievements), typeof(BeastQuest_DaysCounterForAdvertising), typeof(BeastQuest_PlayTimeCounter),
				typeof(TapdaqManager));
			go.AddComponent<SELROVO.Geo.CountryChecker>().targetCountries = new[] { "GB", "US" };
			Object.DontDestroyOnLoad(go);
		}

		// Popup "StorePopup": the title, the close button, the section tabs (a toggle group whose change picks the section)
		// and the four sections, each a UIStoreSection over its product buttons.
		static void AddStorePopup(World w)
		{
			GameObject popup = Obj("StorePopup", w.UIRoot);
			w.Pages[popup.name] = popup;
			Transform t = popup.transform;
			popup.AddComponent<UIPopup>();
			UIStorePopup sp = popup.AddComponent<UIStorePopup>();
			GameObject anim = Obj("AnimatedObj", t);
			Animation a = Anim(anim, "QuestMenuOpen@", 0.3f);
			AnimationClip close = new AnimationClip();
			close.name = "QuestMenuClose@";
			close.length = 0.3f;
			a.AddClip(close, close.name);
			Button("btClose", anim.transform, StoreCloseButtonPos, popup, "Signal_OnBtCloseRelease");
			sp.tfPopupTitle = Text("tfPopupTitle", t);
			sp.BlackBg = Obj("BlackBg", t);
			sp.FreeButtonSprite = Add<SpriteRenderer>("FreeButtonSprite", t);
			sp.ToggleButtons = new UIButton[4];
			for (int i = 0; i < 4; i++)
			{
				sp.ToggleButtons[i] = Button("Tab" + (i + 1), t, StoreTabPos[i], null, null);
			}
			sp.SectionsToggle = Add<UIToggleButton>("SectionsToggle", t);
			sp.SectionsToggle.Buttons = sp.ToggleButtons;
			sp.SectionsToggle.onChangeEvent.AddTarget(popup, "Signal_ChangeSection");
			sp.GemsSection = AddStoreSection(sp, "GemsSection", UIStorePopup.StoreTypes.Gems, 6);
			sp.CoinsSection = AddStoreSection(sp, "CoinsSection", UIStorePopup.StoreTypes.Coins, 4);
			sp.BoostsSection = AddStoreSection(sp, "BoostsSection", UIStorePopup.StoreTypes.Helper, 4);
			sp.PacksSection = AddStoreSection(sp, "PacksSection", UIStorePopup.StoreTypes.Packs, 2);
		}

		// A section with its buttons "SectionButton1".."SectionButtonN" (UIStoreButton, the buy button a direct child) and
		// what each kind shows: the gems' 5th is the free-gems video, helpers have an owned check and a gem icon on the buy
		// button, packs their gems, potions and coins.
		static GameObject AddStoreSection(UIStorePopup sp, string name, UIStorePopup.StoreTypes type, int count)
		{
			GameObject go = Obj(name, sp.transform);
			UIStoreSection section = go.AddComponent<UIStoreSection>();
			section.storePopup = sp;
			section.currentSectionType = type;
			section.SectionButtons = new UIStoreButton[count];
			for (int i = 0; i < count; i++)
			{
				UIStoreButton b = Add<UIStoreButton>("SectionButton" + (i + 1), go.transform);
				Transform bt = b.transform;
				b.btBuy = Button("btBuy", bt, StoreProductPos(i), null, null);
				b.tfTitle = Text("tfTitle", bt);
				b.tfDescription = Text("tfDescription", bt);
				b.tfPrice = Text("tfPrice", bt);
				b.tfQuantity = Text("tfQuantity", bt);
				Add<SpriteRenderer>("BG", bt);
				Transform icons = Obj("Icons", bt).transform;
				if (type == UIStorePopup.StoreTypes.Gems || type == UIStorePopup.StoreTypes.Coins)
				{
					b.bestValueBadge = Obj("BestValue", bt);
					Text("tfBest", b.bestValueBadge.transform);
				}
				if (type == UIStorePopup.StoreTypes.Gems && i == 4)
				{
					Add<SpriteRenderer>("VideoIcon", icons);
					Obj("tfGems", icons);
					Obj("Glow", icons);
					Add<ParticleSystem>("Fx_Gem_Brightness_shop", icons);
				}
				else if (type == UIStorePopup.StoreTypes.Helper)
				{
					b.activeCheck = Obj("ActiveCheck", bt);
					b.tfIconText = Text("tfIconText", bt);
					Obj("Icon", b.btBuy.transform);
				}
				else if (type == UIStorePopup.StoreTypes.Packs)
				{
					Add<UIBitmapTextField>("tfGems", icons);
					Add<UIBitmapTextField>("tfPotions", icons);
					Add<UIBitmapTextField>("tfCoins", icons);
				}
				section.SectionButtons[i] = b;
			}
			return go;
		}

		// The generic HUD's share popup (its ShareOnFBObj, left bare by the HUD's maker): the unlocked platform achievement's
		// title, share and close.
		static void AddSharePopup(UIGenericHUD gh)
		{
			GameObject go = gh.ShareOnFBObj;
			UIShareOnFacebookMenu menu = go.AddComponent<UIShareOnFacebookMenu>();
			menu.ShareURL = ShareURL;
			menu.tfTitle = Text("tfTitle", go.transform);
			menu.btShare = Button("btShare", go.transform, ShareButtonPos, null, null);
			menu.btClose = Button("btClose", go.transform, ShareCloseButtonPos, null, null);
		}

		// The title's cross promotion: its button shows once the country is a target one and Tapdaq has an interstitial.
		static void AddCrossPromotion(World w)
		{
			GameObject go = Obj("CrossPromotion", w.StartPage.transform);
			SELROVO.CrossPromotionManager cp = go.AddComponent<SELROVO.CrossPromotionManager>();
			cp.placementTagForInterstitial = "cross_promotion";
			cp.showInterstitialButton = Button("btCrossPromotion", go.transform, CrossPromotionButtonPos, go, "OnPressed").gameObject;
			cp.showInterstitialButton.SetActive(false);
		}
	}
}
