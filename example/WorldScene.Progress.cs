using UnityEngine;
using static BeastQuest.Example.SceneKit;

namespace BeastQuest.Example
{
	// Progression: the equipment popup, the new-equipment notice, the level-up popup, the confirm popup and, in Nanook, a rest tent.
	public static partial class WorldScene
	{
		public static readonly Vector2[] UpgradeButtonPos = { new Vector2(400f, 300f), new Vector2(640f, 300f), new Vector2(880f, 300f) };
		public static readonly Vector2 EquipmentCloseButtonPos = new Vector2(980f, 620f);
		public static readonly Vector2 LevelUpCloseButtonPos = new Vector2(760f, 240f);
		public static readonly Vector2 ConfirmButtonPos = new Vector2(440f, 120f);
		public static readonly Vector2 CancelButtonPos = new Vector2(840f, 120f);
		public static readonly Vector2 NewEquipmentOkButtonPos = new Vector2(640f, 480f);
		// The tent stands beside the new game's gate (TP_BaseCamp), in view of the camera behind Tom.
		public static readonly Vector3 RestTentPos = new Vector3(12f, 0f, 23f);

		static partial void AddProgress(World w)
		{
			AddEquipmentPopup(w);
			AddNewEquipmentPopup(w);
			AddLevelUpPopup(w);
			AddConfirmPopup(w);
			if (w.Level == "Nanook")
			{
				AddRestTent(w);
			}
		}

		// Popup "EquipmentPopup": sword, shield, armor levels and costs with their upgrade buttons; the amulets panel.
		static void AddEquipmentPopup(World w)
		{
			GameObject popup = Obj("EquipmentPopup", w.UIRoot);
			w.Pages[popup.name] = popup;
			Transform t = popup.transform;
			UIEquipmentPopup ep = popup.AddComponent<UIEquipmentPopup>();
			ep.EquipmentPanel = Obj("EquipmentPanel", t);
			ep.AmuletsPanel = Obj("AmuletsPanel", t);
			string[] items = { "Sword", "Shield", "Armor" };
			ep.LevelTexts = new UITextField[items.Length];
			ep.CostTexts = new UITextField[items.Length];
			ep.UpgradeButtons = new UIButton[items.Length];
			for (int i = 0; i < items.Length; i++)
			{
				Transform item = Obj(items[i], ep.EquipmentPanel.transform).transform;
				ep.LevelTexts[i] = Text("Level", item);
				ep.CostTexts[i] = Text("Cost", item);
				ep.UpgradeButtons[i] = Button("UpgradeButton", item, UpgradeButtonPos[i], popup, "OnUpgradeClick");
			}
			Button("AmuletsTab", t, new Vector2(300f, 560f), popup, "OnAmuletsClick");
			Button("EquipmentTab", t, new Vector2(440f, 560f), popup, "OnEquipmentClick");
			Button("CloseButton", t, EquipmentCloseButtonPos, popup, "OnCloseClick");
		}

		// Popup "NewEquipmentPopup" (opened at the end of Sepron's and Epos's prologues): the world's new equipment, OK closes it.
		static void AddNewEquipmentPopup(World w)
		{
			GameObject popup = Obj("NewEquipmentPopup", w.UIRoot);
			w.Pages[popup.name] = popup;
			popup.AddComponent<UIPopup>();
			Transform menu = Obj("Menu", Obj("AnimatedObj", popup.transform).transform).transform;
			Transform icons = Obj("Icons", menu).transform;
			Obj("summer_icon", icons);
			Obj("flames_icon", icons);
			UIButton ok = Button("btOk", menu, NewEquipmentOkButtonPos, popup, "Signals_BtCloseRelease");
			UIEquipmentNotificationPopup np = popup.AddComponent<UIEquipmentNotificationPopup>();
			np.popupTitle = Text("tfTitle", menu);
			np.popupLevel = Text("tfLevel", menu);
			np.okButtonText = Text("tfOk", ok.transform);
		}

		// Popup "LevelUpPopup": the new level and max health; its close button gives the pause popup back.
		static void AddLevelUpPopup(World w)
		{
			GameObject popup = Obj("LevelUpPopup", w.UIRoot);
			w.Pages[popup.name] = popup;
			UILevelUpPopup lp = popup.AddComponent<UILevelUpPopup>();
			lp.LevelText = Text("Level", popup.transform);
			lp.HealthText = Text("Health", popup.transform);
			Button("CloseButton", popup.transform, LevelUpCloseButtonPos, popup, "OnCloseClick");
		}

		// Popup "ConfirmPopup": a text, a cost in gold or gems, confirm and cancel (wired by UIConfirmPopup itself).
		static void AddConfirmPopup(World w)
		{
			GameObject popup = Obj("ConfirmPopup", w.UIRoot);
			w.Pages[popup.name] = popup;
			popup.AddComponent<UIPopup>();
			Transform t = Obj("AnimatedObj", popup.transform).transform;
			UIConfirmPopup cp = popup.AddComponent<UIConfirmPopup>();
			cp.InfoText = Text("InfoText", t);
			cp.CostText = Text("CostText", t);
			Text("tfStroke", cp.CostText.transform);
			cp.GoldIcon = Obj("GoldIcon", t);
			cp.GemsIcon = Obj("GemsIcon", t);
			cp.ConfirmButton = Button("ConfirmButton", t, ConfirmButtonPos, null, null);
			cp.CancelButton = Button("CancelButton", t, CancelButtonPos, null, null);
		}

		// A rest tent (tapped in the world: rest for gold); its graphic a billboard child.
		static void AddRestTent(World w)
		{
			GameObject tent = Obj("RestTent", null);
			tent.transform.position = RestTentPos;
			BoxCollider box = tent.AddComponent<BoxCollider>();
			box.center = new Vector3(0f, 1f, 0f);
			box.size = new Vector3(2f, 2f, 2f);
			Obj("Graphic", tent.transform, typeof(BillboardObject));
			tent.AddComponent<RestTent>().Mask = 1 << 0;
		}
	}
}
