/*
 * Drives the built scene from standard input. Each line becomes one command: it sends pointer
 * events, clicks a button, presses escape, answers a native dialog, advances time, or changes the
 * screen size or a setting. After every command Settle runs frames until the engine stops being
 * busy, and the board is printed as text. Unknown names and commands raise ArgumentException,
 * which the loop reports without stopping.
 */
using System;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The host's part: builds the scene, runs the frames at 60 a second, turns one typed command a
/// line into taps, drags, clicks and keys, and prints the board.
/// </summary>
public static class ExampleHost
{
	const float FrameTime = 1 / 60f;

	public static void Main(string[] args)
	{
		// The first argument picks where saved data goes; without one it is "data".
		Application.persistentDataPath = args.Length > 0 ? args[0] : "data";
		KlondikeScene.Build();
		Settle();
		Console.WriteLine(Board());
		for (string line; (line = Console.ReadLine()) != null; )
		{
			try
			{
				if (!Run(line)) return;
			}
			catch (ArgumentException e)
			{
				Console.WriteLine(e.Message);
			}
			Console.WriteLine(Board());
		}
		// End of input quits the game the same way the quit command does.
		Run("quit");
	}

	/// <summary>
	/// Runs one command and lets the moves finish; false once the game has quit.
	/// </summary>
	public static bool Run(string line)
	{
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		switch (words.Length == 0 ? "" : words[0])
		{
			case "tap":
				Handler<IPointerUpHandler>(words[1]).OnPointerUp(Pointer(Find(words[1]).transform.position));
				break;
			case "drag":
				GameObject target = Find(words[2]);
				// The target may be a location itself or a card; for a card, its current location
				// is used.
				ICardLocation location = target.GetComponent<ICardLocation>() ?? JALVIBEXGameLogic.GetInstance().GetLocation(target.GetComponent<JALVIBEXCard>().Location);
				Vector2 to = location.GetDropRect().center;
				Handler<IBeginDragHandler>(words[1]).OnBeginDrag(Pointer(Find(words[1]).transform.position));
				Handler<IDragHandler>(words[1]).OnDrag(Pointer(to));
				// OnDrag has moved the card to the centre of the drop rect, so the card's rect
				// overlaps that location when OnEndDrag looks for a move; no pointer up is sent,
				// so no tap happens.
				Handler<IEndDragHandler>(words[1]).OnEndDrag(Pointer(to));
				break;
			case "click":
				Button button = Find(words[1]).GetComponent<Button>();
				// Checks only that the Button component is enabled, not whether it is
				// interactable.
				if (button.enabled) button.onClick.Invoke();
				break;
			case "key":
				if (words[1] != "escape") throw new ArgumentException("only the escape key is known");
				EngineHost.PressKey(KeyCode.Escape);
				break;
			case "answer":
				MobileNativeDialog.Answer(words[1] == "yes" ? MNDialogResult.YES : MNDialogResult.NO);
				break;
			case "wait":
				// For example, wait 0.5 runs about 30 frames of 1/60 s.
				for (float t = float.Parse(words[1]); t > 0; t -= FrameTime) EngineHost.Frame(FrameTime);
				break;
			case "screen":
				Screen.width = int.Parse(words[1]);
				Screen.height = int.Parse(words[2]);
				break;
			case "set":
				JALVIBEXSettingsManager.GetInstance().SetInt(words[1], int.Parse(words[2]));
				break;
			case "pause":
				EngineHost.Pause(true);
				EngineHost.Pause(false);
				break;
			case "":
				break;
			case "quit":
				EngineHost.Quit();
				return false;
			default:
				throw new ArgumentException("commands: tap NAME, drag CARD TARGET, click BUTTON, key escape, answer yes|no, wait SECONDS, screen W H, set KEY VALUE, pause, quit");
		}
		Settle();
		return true;
	}

	/// <summary>
	/// Each pile bottom card first, face-down cards as ##, then the shown texts and open dialogs.
	/// </summary>
	public static string Board()
	{
		StringBuilder board = new StringBuilder();
		JALVIBEXDealer dealer = UnityEngine.Object.FindObjectOfType<JALVIBEXDealer>();
		// Cards are listed in each location's stored order, bottom first, as GetData gives them.
		foreach (MonoBehaviour pile in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().Where(m => m is ICardLocation))
		{
			board.Append(pile.name + ":");
			foreach (byte id in ((ICardLocation)pile).GetData().cardIDs)
				board.Append(" " + (dealer.GetCardByID(id).IsFaceUp ? dealer.GetCardByID(id).name : "##"));
			board.AppendLine();
		}
		foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.enabled && t.text != ""))
			board.Append(text.name + " " + text.text + "  ");
		board.AppendLine();
		// A dialog counts as open while its content is active.
		foreach (JALVIBEXDialog dialog in UnityEngine.Object.FindObjectsOfType<JALVIBEXDialog>().Where(d => d.content.activeSelf))
			board.AppendLine("[" + dialog.name + " open]");
		if (MobileNativeDialog.Open != null) board.AppendLine("[" + MobileNativeDialog.Open + "]");
		JALVIBEXGameLogic logic = JALVIBEXGameLogic.GetInstance();
		if (logic.IsGameWon())
			board.AppendLine("Won! " + string.Join("  ", logic.GetHighScoreStrings().Select(s => s.Key + " " + s.Value)));
		return board.ToString();
	}

	static void Settle()
	{
		EngineHost.Frame(FrameTime);
		// One frame always runs. Up to 3600 more follow, a minute of game time, while the engine
		// still reports work.
		for (int i = 0; i < 3600 && EngineHost.Busy; i++) EngineHost.Frame(FrameTime);
	}

	static GameObject Find(string name)
	{
		GameObject found = GameObject.Find(name);
		if (found == null) throw new ArgumentException("nothing named " + name);
		return found;
	}

	/// <summary>
	/// The first script on the object or above it that takes the event, as the event system finds it.
	/// </summary>
	static T Handler<T>(string name) where T : class
	{
		// Walks the object and then each parent, so an event on a child reaches the nearest
		// handler above it.
		for (Transform t = Find(name).transform; t != null; t = t.parent)
			if (t.GetComponent<T>() != null) return t.GetComponent<T>();
		throw new ArgumentException(name + " takes no such event");
	}

	static PointerEventData Pointer(Vector2 position)
	{
		return new PointerEventData { position = position };
	}
}
