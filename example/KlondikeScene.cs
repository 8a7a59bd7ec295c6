/*
 * Builds the whole Klondike scene in code: a MainCanvas holding the game logic, dealer, piles,
 * counters, dialogs and buttons, wired to each other through fields and click listeners. The
 * canvas stays inactive while everything is added, so the components' Awake methods run only at
 * SetActive(true), after fields such as the dealer's cardPrefab are set. Capture then moves the
 * named piles and columns into each layout's positions, and the layout manager receives the two
 * recorded layouts.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the objects that the scene would hold under MainCanvas, wired as the scene wires them,
/// with the landscape 16:9 and portrait 9:16 layouts captured from it.
/// </summary>
public static class KlondikeScene
{
	/// <summary>
	/// Landscape x, y then portrait x, y; the columns are placed inside the tableau.
	/// </summary>
	static readonly Dictionary<string, float[]> places = new Dictionary<string, float[]>
	{
		{ "Stock", new float[] { -800, 350, -450, 800 } },
		{ "Reserve", new float[] { -550, 350, -220, 800 } },
		{ "FoundationA", new float[] { 200, 350, 40, 800 } },
		{ "FoundationB", new float[] { 400, 350, 170, 800 } },
		{ "FoundationC", new float[] { 600, 350, 300, 800 } },
		{ "FoundationD", new float[] { 800, 350, 430, 800 } },
		{ "Tableau", new float[] { 0, 150, 0, 600 } },
	};

	static GameObject canvas;

	public static void Build()
	{
		new GameObject("AdManager").AddComponent<JALVIBEXAdManager>();
		canvas = new GameObject("MainCanvas");
		// Inactive until the end of Build, so no Awake runs before the wiring below is done; the
		// dealer's Awake instantiates cardPrefab, for one.
		canvas.SetActive(false);
		canvas.AddComponent<Canvas>();

		// The card template lives outside the canvas and stays inactive; the dealer makes its 52
		// cards from it.
		GameObject card = Prefab("Card", 100, 140, typeof(JALVIBEXCard));
		card.tag = "DontLayout";
		JALVIBEXKlondikeLogic logic = Add<JALVIBEXKlondikeLogic>(canvas, "GameLogic", typeof(JALVIBEXSettingsManager), typeof(JALVIBEXLayoutManager), typeof(BFSCCSManager));
		JALVIBEXDealer dealer = Add<JALVIBEXDealer>(canvas, "Dealer");
		dealer.cardPrefab = card;
		Add<JALVIBEXStock>(canvas, "Stock").rectTransform().sizeDelta = new Vector2(100, 140);
		JALVIBEXReserve reserve = Add<JALVIBEXReserve>(canvas, "Reserve");
		reserve.rectTransform().sizeDelta = new Vector2(300, 140);
		reserve.cardPrefab = card;
		for (int i = 0; i < 4; i++)
		{
			JALVIBEXFoundationPile pile = Add<JALVIBEXFoundationPile>(canvas, "Foundation" + "ABCD"[i]);
			pile.rectTransform().sizeDelta = new Vector2(100, 140);
			// Relies on FoundationA to FoundationD being consecutive enum values: i = 2 gives
			// FoundationC, which matches the name built from "ABCD"[2].
			pile.location = JALVIBEXGameLogic.ECardLocation.FoundationA + i;
		}
		// The column template goes into a private field, so reflection sets it.
		SetField(Add<JALVIBEXTableau>(canvas, "Tableau"), "tableauBasePrefab", Prefab("ColumnBase", 100, 100, typeof(JALVIBEXTableauColumn)));

		Add<JALVIBEXTimer>(canvas, "Timer", typeof(Text)).labelText = Add<Text>(canvas, "TimeLabel");
		Add<JALVIBEXScoreCounter>(canvas, "Score", typeof(Text));
		Add<JALVIBEXMoveCounter>(canvas, "Moves", typeof(Text));
		Add<JALVIBEXVersionText>(canvas, "Version", typeof(Text));

		JALVIBEXDialog deal = Dialog("DealDialog");
		AddButton(deal.content, "Deal", false, () => {
			deal.Hide();
			dealer.Deal();
			JALVIBEXAdManager.GetInstance().PlayIronsourceAd("Deal");
		});
		AddButton(deal.content, "CancelDeal", true, deal.Hide);

		JALVIBEXDialog stats = Dialog("StatsDialog");
		string[] statNames = { "gamesWon", "gamesLost", "currentStreak", "longestStreak", "bestTime", "bestMoves", "bestStandardScore", "bestVegasScore" };
		foreach (string stat in statNames)
		{
			JALVIBEXStatsItem item = Add<JALVIBEXStatsItem>(stats.content, stat, typeof(Text));
			item.targetPref = "klondike." + stat;
			item.formatTime = stat == "bestTime";
		}
		JALVIBEXSettingsManager settings = logic.GetComponent<JALVIBEXSettingsManager>();
		AddButton(stats.content, "ResetStats", false, settings.ResetStats);
		AddButton(stats.content, "CloseStats", true, stats.Hide);

		JALVIBEXDialog settingsDialog = Dialog("SettingsDialog");
		AddButton(settingsDialog.content, "CloseSettings", true, () => { settings.CloseSettings(); settingsDialog.Hide(); });

		AddButton(canvas, "Undo", false, logic.Undo);
		AddButton(canvas, "NewGame", false, deal.Show);
		AddButton(canvas, "Stats", false, stats.Show);
		AddButton(canvas, "Settings", false, () => { settings.OpenSettings(); settingsDialog.Show(); });

		canvas.SetActive(true);
		// Only rows 4 and 10 of supportedRatios get a layout; the rest stay null, and the layout
		// manager skips null entries when it picks the nearest aspect.
		LayoutData[] layouts = new LayoutData[LayoutData.supportedRatios.GetLength(0)];
		layouts[4] = Capture(false);
		layouts[10] = Capture(true);
		logic.GetComponent<JALVIBEXLayoutManager>().layouts = layouts;
	}

	static LayoutData Capture(bool portrait)
	{
		foreach (KeyValuePair<string, float[]> place in places)
			GameObject.Find(place.Key).transform.localPosition = new Vector3(place.Value[portrait ? 2 : 0], place.Value[portrait ? 3 : 1]);
		for (int i = 1; i <= 7; i++)
			GameObject.Find("ColumnBase" + i).transform.localPosition = new Vector3(portrait ? -600 + 150 * i : -800 + 200 * i, 0);
		LayoutData layout = ScriptableObject.CreateInstance<LayoutData>();
		layout.InitWithCanvas(canvas.GetComponent<Canvas>());
		return layout;
	}

	/// <summary>
	/// Inactive so the template's own script never wakes; the dealer activates each copy.
	/// </summary>
	static GameObject Prefab(string name, float width, float height, Type script)
	{
		GameObject prefab = new GameObject(name);
		prefab.SetActive(false);
		prefab.rectTransform().sizeDelta = new Vector2(width, height);
		prefab.AddComponent(script);
		return prefab;
	}

	/// <summary>
	/// A child object holding the given components, then T.
	/// </summary>
	static T Add<T>(GameObject parent, string name, params Type[] before) where T : Component
	{
		GameObject obj = new GameObject(name);
		obj.transform.SetParent(parent.transform, false);
		// Added before T so that T's code can find them, such as the Text a counter writes to.
		foreach (Type type in before) obj.AddComponent(type);
		return obj.AddComponent<T>();
	}

	static JALVIBEXDialog Dialog(string name)
	{
		JALVIBEXDialog dialog = Add<JALVIBEXDialog>(canvas, name);
		dialog.content = new GameObject(name + "Content");
		// Content starts inactive, so each dialog opens closed, and GameObject.Find cannot reach
		// the buttons inside it until Show.
		dialog.content.SetActive(false);
		dialog.content.transform.SetParent(dialog.transform, false);
		return dialog;
	}

	static void AddButton(GameObject parent, string name, bool backKey, Action onClick)
	{
		Button button = Add<Button>(parent, name);
		button.onClick.AddListener(onClick);
		if (backKey) button.gameObject.AddComponent<JALVIBEXBackButtonClick>();
	}

	// Private serialized fields are set by the scene.
	static void SetField(object target, string field, object value)
	{
		// With these flags GetField finds only non-public instance fields declared on the runtime
		// type itself; for a name it cannot find it returns null, and SetValue then throws.
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
	}
}
