/*
 * Keeps the game's settings in PlayerPrefs with built-in defaults and holds the single instance
 * set in Awake. Opened or closed settings and reset stats are announced to everything under
 * MainCanvas by broadcast messages.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Settings are kept in PlayerPrefs, bools as 0 or 1. Keys never saved read their default.
/// </summary>
public class JALVIBEXSettingsManager : MonoBehaviour
{
	public enum TapSetting { On, Off }

	/// <summary>
	/// The factor on every tween time.
	/// </summary>
	public float animationScale = 1.0f;

	private static JALVIBEXSettingsManager instance;

	private static Dictionary<string, int> defaults = new Dictionary<string, int>()
	{
		{ "klondike.draw3", 0 },
		{ "klondike.scoreType", (int)JALVIBEXKlondikeLogic.KlondikeScoreType.Standard },
		{ "preferences.showTimeMoves", 1 },
		{ "preferences.tapSetting", (int)TapSetting.On },
	};

	private Canvas canvas;

	private void Awake()
	{
		instance = this;
		canvas = GameObject.Find("MainCanvas").GetComponent<Canvas>();
	}

	public static JALVIBEXSettingsManager GetInstance()
	{
		return instance;
	}

	public int GetInt(string key)
	{
		int value;
		// A key not in defaults leaves value at 0, so it reads as 0 or false until stored.
		defaults.TryGetValue(key, out value);
		return PlayerPrefs.GetInt(key, value);
	}

	public bool GetBool(string key)
	{
		return GetInt(key) != 0;
	}

	public void SetInt(string key, int value)
	{
		PlayerPrefs.SetInt(key, value);
		// Saved at once, so each change outlives the session.
		PlayerPrefs.Save();
	}

	public void SetBool(string key, bool value)
	{
		SetInt(key, value ? 1 : 0);
	}

	public TapSetting GetTapSetting()
	{
		// Any stored number other than the one for On is not On, and the card tap code treats it
		// as off.
		return (TapSetting)GetInt("preferences.tapSetting");
	}

	public float GetAnimationScale()
	{
		return animationScale;
	}

	public void OpenSettings()
	{
		canvas.BroadcastMessage("OnSettingsOpened", SendMessageOptions.DontRequireReceiver);
	}

	public void CloseSettings()
	{
		canvas.BroadcastMessage("OnSettingsClosed", SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Deletes the stats JALVIBEXKlondikeLogic keeps; they then read as never set.
	/// </summary>
	public void ResetStats()
	{
		// These are the same names the stats dialog shows, each stored under the klondike. prefix.
		foreach (string stat in new string[] { "gamesWon", "gamesLost", "currentStreak", "longestStreak", "bestTime", "bestMoves", "bestStandardScore", "bestVegasScore" })
		{
			PlayerPrefs.DeleteKey("klondike." + stat);
		}
		PlayerPrefs.Save();
		canvas.BroadcastMessage("OnStatsReset", SendMessageOptions.DontRequireReceiver);
	}
}
