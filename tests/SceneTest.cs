using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test runs the example's scene in a data folder of its own, from a fresh deal or from a
/// save file written with the piles it names.
/// </summary>
public abstract class SceneTest : IDisposable
{
	protected readonly string dir = Path.Combine(Path.GetTempPath(), "klondike-" + Guid.NewGuid());

	/// <summary>
	/// Piles such as "TableauA: #KD AS" (# marks a face-down card), or none for a new deal.
	/// scoreType and draw3, when given, are the saved game's settings.
	/// </summary>
	protected void Start(int scoreType = 1, bool draw3 = false, params string[] piles)
	{
		EngineHost.UnloadScene();
		Application.persistentDataPath = dir;
		UnityEngine.Random.InitState(7);
		if (piles.Length > 0) WriteSave(scoreType, draw3, piles);
		KlondikeScene.Build();
		Run("");
	}

	protected void Start(params string[] piles) { Start(1, false, piles); }

	protected static void Run(params string[] commands)
	{
		foreach (string command in commands) Assert.True(ExampleHost.Run(command));
	}

	protected static string Board() { return ExampleHost.Board(); }

	/// <summary>
	/// A pile's cards as the board prints them.
	/// </summary>
	protected static string Pile(string name)
	{
		return Board().Split('\n').First(l => l.StartsWith(name + ":")).Substring(name.Length + 1).Trim();
	}

	protected static int Score() { return UnityEngine.Object.FindObjectOfType<JALVIBEXScoreCounter>().GetScore(); }

	static byte CardID(string name)
	{
		string[] ranks = { "A", "2", "3", "4", "5", "6", "7", "8", "9", "10", "J", "Q", "K" };
		return (byte)("CDHS".IndexOf(name[name.Length - 1]) * 13 + Array.IndexOf(ranks, name.Substring(0, name.Length - 1)) + 1);
	}

	void WriteSave(int scoreType, bool draw3, string[] piles)
	{
		JALVIBEXGameLogic.GameStateData data = new JALVIBEXGameLogic.GameStateData();
		data.locationData = new List<CardLocationData>();
		data.undoList = new List<JALVIBEXGameLogic.SmallMove>();
		Type settingsType = typeof(JALVIBEXKlondikeLogic).GetNestedType("KlondikeSettings", System.Reflection.BindingFlags.NonPublic);
		data.settings = (JALVIBEXGameLogic.GameSettings)Activator.CreateInstance(settingsType);
		settingsType.GetField("draw3").SetValue(data.settings, draw3);
		settingsType.GetField("scoreType").SetValue(data.settings, scoreType);
		foreach (string pile in piles)
		{
			string[] words = pile.Split(new[] { ':', ' ' }, StringSplitOptions.RemoveEmptyEntries);
			TableauColumnData location = new TableauColumnData { locationName = words[0], flipMoveIDs = new List<int>(), flipCardIDs = new List<byte>() };
			location.cardIDs = words.Skip(1).Select(w => CardID(w.TrimStart('#'))).ToList();
			location.cardsFaceUp = words.Skip(1).Select(w => !w.StartsWith("#")).ToList();
			data.locationData.Add(location);
		}
		Directory.CreateDirectory(dir);
		using (FileStream fs = File.Create(Path.Combine(dir, "gameState.sav")))
			new BinaryFormatter().Serialize(fs, data);
	}

	public void Dispose()
	{
		if (Directory.Exists(dir)) Directory.Delete(dir, true);
	}
}
