/*
 * Runs the core of a card game. Card locations register in a map keyed by location, and
 * PerformMove applies every move: it shifts a card or stack between two locations, records a
 * compressed copy in the undo buffer, and broadcasts score, move, undo and win messages down the
 * main canvas. Subclasses supply the rules by overriding virtual hooks such as GetValidMoves,
 * IsGameWon and CanAutocomplete. State goes to a binary save file on pause or quit and is read
 * back in Awake, with a binder limiting which types may be deserialized.
 */
global using ECardLocation = JALVIBEXGameLogic.ECardLocation;
global using EMoveFlag = JALVIBEXGameLogic.EMoveFlag;
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using DG.Tweening;

public static class LocationExtensionMethods
{
	/// <summary>
	/// Relies on TableauA through TableauZ being declared in order, so the 26 tableau values form
	/// one range.
	/// </summary>
	public static bool IsTableau(this ECardLocation location)
	{
		return location >= ECardLocation.TableauA && location <= ECardLocation.TableauZ;
	}

	public static bool IsFoundation(this ECardLocation location)
	{
		return location >= ECardLocation.FoundationA && location <= ECardLocation.FoundationD;
	}

	public static int Value(this ECardLocation location)
	{
		return (int)location;
	}
}

[System.Serializable]
public class CardLocationData
{
	public string locationName;
	public List<byte> cardIDs;
}

public static class MoveFlagExtensionMethods
{
	public static int Value(this EMoveFlag flag)
	{
		return (int)flag;
	}

	/// <summary>
	/// Tests this flag's bit in a combined int; for flags 3, Undo and Multiple test true and Free
	/// tests false.
	/// </summary>
	public static bool IsSet(this EMoveFlag flag, int flags)
	{
		return (flag.Value() & flags) != 0;
	}
}

public class JALVIBEXGameLogic : MonoBehaviour
{
	public string GameName = "GameName";

	protected static JALVIBEXGameLogic instance = null;

	/// <summary>
	/// Each range is contiguous, as IsTableau and IsFoundation expect, and every value fits in the
	/// byte that SmallMove keeps.
	/// </summary>
	public enum ECardLocation
	{
		Invalid, Reserve, Stock,
		FoundationA, FoundationB, FoundationC, FoundationD,
		TableauA, TableauB, TableauC, TableauD, TableauE, TableauF, TableauG, TableauH, TableauI,
		TableauJ, TableauK, TableauL, TableauM, TableauN, TableauO, TableauP, TableauQ, TableauR,
		TableauS, TableauT, TableauU, TableauV, TableauW, TableauX, TableauY, TableauZ,
		FoundationStart = FoundationA, FoundationEnd = FoundationD,
		TableauStart = TableauA, TableauEnd = TableauZ
	}

	[System.Flags]
	public enum EMoveFlag { Undo = 1, Multiple = 2, Free = 4 }

	[System.Serializable]
	public class GameStateData
	{
		public int score;
		public int time;
		public int moves;
		public GameSettings settings;
		public List<CardLocationData> locationData;
		public List<SmallMove> undoList;
	}

	[System.Serializable]
	public class GameSettings
	{
	}

	/// <summary>
	/// SmallMove does not carry moveID, so PerformMove sets it for new moves and Undo sets it from
	/// the buffer index.
	/// </summary>
	public class Move
	{
		public ECardLocation source;
		public ECardLocation destination;
		public int score;
		public int cardID;
		public int flags;
		public int moveID;

		public Move(ECardLocation source, ECardLocation destination, int score, int cardID, int flags = 0)
		{
			this.source = source;
			this.destination = destination;
			this.score = score;
			this.cardID = cardID;
			this.flags = flags;
		}

		public Move(SmallMove compressed)
		{
			source = (ECardLocation)compressed.source;
			destination = (ECardLocation)compressed.destination;
			score = compressed.score;
			cardID = compressed.cardID;
			flags = compressed.flags;
		}

		/// <summary>
		/// Narrows locations and cardID to bytes; location values run from 0 to 32, so they fit.
		/// </summary>
		public SmallMove Compress()
		{
			return new SmallMove(){source=(byte)source, destination=(byte)destination, cardID=(byte)cardID, score=score, flags=flags};
		}
	}

	[System.Serializable]
	public struct SmallMove
	{
		public byte source;
		public byte destination;
		public byte cardID;
		public int score;
		public int flags;
	}

	protected struct GameLocation
	{
		public byte id;
		public GameObject obj;
		public int param;
	}

	/// <summary>
	/// Throws the SerializationException that LoadGameState catches for any type that IsAllowed
	/// refuses.
	/// </summary>
	private sealed class SaveGameBinder : SerializationBinder
	{
		public override System.Type BindToType(string assemblyName, string typeName)
		{
			System.Type type = System.Type.GetType(typeName + ", " + assemblyName);
			if (!IsAllowed(type))
				throw new SerializationException("Unexpected type in save file: " + typeName);
			return type;
		}

		/// <summary>
		/// Accepts primitives, string, decimal, arrays of accepted types, generics from
		/// System.Collections.Generic or this assembly whose type arguments are all accepted, and
		/// types of this assembly; unresolved types are refused.
		/// </summary>
		private static bool IsAllowed(System.Type type)
		{
			if (type == null) return false;
			if (type.IsArray) return IsAllowed(type.GetElementType());
			if (type.IsPrimitive || type == typeof(string) || type == typeof(decimal)) return true;
			if (type.IsGenericType)
			{
				if (type.Namespace != "System.Collections.Generic" && type.Assembly != typeof(JALVIBEXGameLogic).Assembly) return false;
				foreach (System.Type arg in type.GetGenericArguments())
				{
					if (!IsAllowed(arg)) return false;
				}
				return true;
			}
			return type.Assembly == typeof(JALVIBEXGameLogic).Assembly;
		}
	}

	private GameStateData saveData;
	protected GameSettings settings;

	/// <summary>
	/// Undo history, oldest first; each entry's index equals the moveID of its move.
	/// </summary>
	protected List<SmallMove> moveBuffer;

	protected Dictionary<ECardLocation, ICardLocation> locationMap;

	private Canvas canvas;
	protected JALVIBEXScoreCounter scoreCounter;
	/// <summary>
	/// Set at the start of PerformMove, so locations can key flips to its moveID while the move
	/// runs.
	/// </summary>
	private Move currentMove;
	private bool gameWon = false;
	private bool autocompletePrompted = false;

	private JALVIBEXDealer dealer;

	protected virtual void Awake() 
	{
		// A second instance removes only this component and skips setup, so GetInstance keeps
		// returning the first.
		if (instance != null)
		{
			Destroy(this);
			return;
		}

		Application.targetFrameRate = 60;

		DG.Tweening.DOTween.Init();
		DG.Tweening.DOTween.SetTweensCapacity(200, 100);

		instance = this;
		locationMap = new Dictionary<ECardLocation, ICardLocation>();
		moveBuffer = new List<SmallMove>();
		// Must be found before LoadGameState, which broadcasts through the canvas when no save
		// exists.
		canvas = GameObject.Find("MainCanvas").GetComponent<Canvas>();
		dealer = FindObjectOfType<JALVIBEXDealer>();

		// A loaded save replaces moveBuffer and settings, so this runs after they are created.
		LoadGameState();
	}

	protected virtual void Start()
	{
		scoreCounter = FindObjectOfType<JALVIBEXScoreCounter>();
	}

	public void RegisterLocation(ECardLocation location, ICardLocation obj)
	{
		locationMap[location] = obj;
	}

	public ICardLocation GetLocation(ECardLocation loc)
	{
		return locationMap[loc];
	}

	public static JALVIBEXGameLogic GetInstance()
	{
		return instance;
	}

	public virtual bool IsCardInteractible(JALVIBEXCard card)
	{
		return false;
	}

	public virtual List<Move> GetValidMoves(JALVIBEXCard card)
	{
		return new List<Move>();
	}

	public virtual int GetTimePenalty()
	{
		return 0;
	}

	public virtual int GetTimePenaltyInterval()
	{
		return 100;
	}

	public virtual Dictionary<string, string> GetHighScoreStrings()
	{
		return null;
	}

	protected void SaveGameState()
	{
		Debug.Log("Saving game state");
		PlayerPrefs.Save();
		string filePath = Path.Combine(Application.persistentDataPath, "gameState.sav");
		GameStateData data = new GameStateData();
		data.time = FindObjectOfType<JALVIBEXTimer>().Seconds;
		data.score = FindObjectOfType<JALVIBEXScoreCounter>().GetScore();
		data.moves = FindObjectOfType<JALVIBEXMoveCounter>().GetMoves();
		
		data.locationData = new List<CardLocationData>();
		
		data.settings = settings;

		// While the game is won or a deal is running, no locations are written; LoadGameState
		// reads that empty list as a won game.
		if (!gameWon && !FindObjectOfType<JALVIBEXDealer>().IsDealing())
		{
			foreach(ICardLocation loc in locationMap.Values)
			{
				data.locationData.Add(loc.GetData());
			}
		}
		data.undoList = moveBuffer;
		
		BinaryFormatter bf = new BinaryFormatter();
		using (FileStream fs = File.Create(filePath))
			bf.Serialize(fs, data);
		saveData = data;
	}

	protected void LoadGameState()
	{
		string filePath = Path.Combine(Application.persistentDataPath, "gameState.sav");
		if (File.Exists(filePath))
		{
			BinaryFormatter bf = new BinaryFormatter();
			bf.Binder = new SaveGameBinder();
			// A save that can't be read, or that names a type the binder refuses, is passed over
			// and a new game is dealt.
			try
			{
				using (FileStream fs = File.Open(filePath, FileMode.Open))
					saveData = (GameStateData)bf.Deserialize(fs);
			}
			catch (SerializationException e)
			{
				Debug.Log("Unreadable save: " + e.Message);
				return;
			}
			
			FindObjectOfType<JALVIBEXTimer>().Seconds = saveData.time;
			FindObjectOfType<JALVIBEXScoreCounter>().SetScore(saveData.score);
			FindObjectOfType<JALVIBEXMoveCounter>().SetMoves(saveData.moves);
			moveBuffer = saveData.undoList;

			settings = saveData.settings;

			if (saveData.locationData.Count == 0)
			{
				gameWon = true;
			}
		}
		else
		{
			// A missing save is treated as a first run.
			canvas.BroadcastMessage("OnFirstLaunch", SendMessageOptions.DontRequireReceiver);
		}
	}

	void OnApplicationQuit()
	{
		SaveGameState();
	}

	void OnApplicationPause(bool paused)
	{
		if (paused)
		{
			SaveGameState();
		}
	}

	public GameStateData GetSaveData()
	{
		return saveData;
	}

	public virtual bool IsGameWon()
	{
		return gameWon;
	}

	protected virtual bool CanAutocomplete()
	{
		return false;
	}

	protected virtual bool CanMakeMove()
	{
		return false;
	}

	protected virtual void CheckPlayerStuck()
	{

	}

	protected virtual void UpdateHighScores()
	{

	}

	/// <summary>
	/// Tweens the card to the slot the destination reports before the card is added, drawn above
	/// other cards as the canvas's last sibling. Cards stacked as its transform children travel
	/// with it and are only moved between the location lists here. The callback finishes the move
	/// only if the card still belongs to this destination, so a card sent elsewhere before the
	/// tween ends is not reparented into the old location.
	/// </summary>
	protected void MoveCard(JALVIBEXCard card, ICardLocation sourceLoc, ICardLocation destLoc)
	{
		sourceLoc.RemoveCard(card);
		Vector2 dest = destLoc.GetMoveLocation();
		card.transform.SetParent(canvas.transform, true);
		card.transform.SetAsLastSibling();
		card.transform.DOMove(dest.ToVector3(), 0.25f * JALVIBEXSettingsManager.GetInstance().GetAnimationScale())
			.OnComplete(() => {
				if (card.Location == destLoc.GetLocationEnum())
					destLoc.FinishMove(card); // handles setting this card's parent to the correct object
			});
		destLoc.AddCard(card);
		card.Location = destLoc.GetLocationEnum();
		Transform t = card.transform;
		card.interactible = false;
		// FinishMove parents each card to the one below it, so this walks the chain up to the top
		// card.
		while (t.childCount > 0)
		{
			t = t.GetChild(0);
			JALVIBEXCard stackedCard = t.GetComponent<JALVIBEXCard>();
			stackedCard.interactible = false;
			sourceLoc.RemoveCard(stackedCard);
			destLoc.AddCard(stackedCard);
			stackedCard.Location = destLoc.GetLocationEnum();
		}
	}

	/// <summary>
	/// Replays the newest buffered move backwards with its buffer index as moveID. The first move
	/// of a deal is stored at index 0 with moveID 0, so its undo also carries 0 and columns find
	/// the flip recorded under it.
	/// </summary>
	public virtual void Undo()
	{
		if (moveBuffer.Count == 0) return;
		Move move = new Move(moveBuffer[moveBuffer.Count-1]);
		move.moveID = moveBuffer.Count - 1;

		ECardLocation temp = move.source;
		move.source = move.destination;
		move.destination = temp;
		move.flags |= EMoveFlag.Undo.Value();
		move.score = -move.score;
		PerformMove(move);
	}

	public Move GetCurrentMove()
	{
		return currentMove;
	}

	/// <summary>
	/// Keeps a move from taking the score below zero: at score 5, a move worth -10 becomes -5.
	/// </summary>
	protected virtual int ClampScore(int score)
	{
		return Mathf.Max(score, -scoreCounter.GetScore());
	}

	void ShowAutocompletePrompt()
	{
		UtilityFunctions.ShowDialogPrompt(JALVIBEXStrings.GetString("autocomplete_prompt_title"), 
		                                  JALVIBEXStrings.GetString("autocomplete_prompt_message"),
		                                  JALVIBEXStrings.GetString("button_autocomplete"),
		                                  JALVIBEXStrings.GetString("button_cancel"), 
		                                  (result) => { 
			if (result) Autocomplete(); 
		});
		// The prompt is offered at most once until OnDealStart clears this flag.
		autocompletePrompted = true;
	}

	public void Autocomplete()
	{
		JALVIBEXLayoutManager.GetInstance().DisableInput();
		// Invoke finds the step by its name.
		base.Invoke("PerformAutocompleteMove", 0.2f);
	}

	/// <summary>
	/// Each step makes one move and schedules the next until the game is won. It prefers the first
	/// valid move of any top card onto a foundation from elsewhere, and only then plays the stock's
	/// top card.
	/// </summary>
	private void PerformAutocompleteMove()
	{
		foreach(ICardLocation loc in locationMap.Values)
		{
			JALVIBEXCard topCard = loc.GetTopCard();
			if (topCard != null)
			{
				List<Move> moves = GetValidMoves(topCard);
				foreach (Move m in moves)
				{
					if (m.destination.IsFoundation() && !m.source.IsFoundation())
					{
						PerformMove(m);
						if (!gameWon)
							base.Invoke("PerformAutocompleteMove", 0.2f);
						else
							JALVIBEXLayoutManager.GetInstance().EnableInput();
						return;
					}
				}
			}
		}
		
		// if still here, no foundation moving move could be found - move cards from the stock
		JALVIBEXCard topStockCard = locationMap[ECardLocation.Stock].GetTopCard();
		List<Move> stockMoves = GetValidMoves(topStockCard);
		if (stockMoves.Count > 0)
		{
			PerformMove(stockMoves[0]);
		}
		
		if (!gameWon)
			base.Invoke("PerformAutocompleteMove", 0.2f);
		else
			JALVIBEXLayoutManager.GetInstance().EnableInput();
	}

	/// <summary>
	/// moveID is set before any card moves so tableau columns record flips under it. With Multiple
	/// set, cardID counts top cards to move, 0 meaning all cards at the source; otherwise it names
	/// the single card.
	/// </summary>
	public virtual void PerformMove(Move move)
	{
		JALVIBEXCard.ClearSelection();

		bool undoing = (move.flags & EMoveFlag.Undo.Value()) != 0;
		if (!undoing)
		{
			move.moveID = moveBuffer.Count;
		}
		
		this.currentMove = move;
		ICardLocation sourceLoc = locationMap[move.source];
		ICardLocation destLoc = locationMap[move.destination];
		if (EMoveFlag.Multiple.IsSet(move.flags))	// move multiple cards at once
		{
			int numCards = move.cardID == 0 ? sourceLoc.GetCardCount() : move.cardID;
			while (numCards-- > 0)
			{
				JALVIBEXCard card = sourceLoc.GetTopCard();
				MoveCard(card, sourceLoc, destLoc);
			}
		}
		else
		{
			JALVIBEXCard card = dealer.GetCardByID((byte)move.cardID);
			MoveCard(card, sourceLoc, destLoc);
		}
		
		// The buffer keeps the score before ClampScore, so an undo reverses the unclamped value.
		if (undoing) moveBuffer.RemoveAt(moveBuffer.Count-1);
		else moveBuffer.Add(move.Compress());

		move.score = ClampScore(move.score);
		canvas.BroadcastMessage("OnScoreChange", move.score);
		if (!EMoveFlag.Free.IsSet(move.flags)) canvas.BroadcastMessage("OnPerformMove", move, SendMessageOptions.DontRequireReceiver);
		if (EMoveFlag.Undo.IsSet(move.flags)) canvas.BroadcastMessage("OnUndo", move, SendMessageOptions.DontRequireReceiver);

		if (!autocompletePrompted && CanAutocomplete())
		{
			ShowAutocompletePrompt();
		}

		// Once the subclass's win test holds, the undo history and the loaded layout are emptied.
		if (IsGameWon()) 
		{	
			gameWon = true;
			UpdateHighScores();
			if (saveData != null)
				saveData.locationData.Clear();
			moveBuffer.Clear();
			bfgGameReporting.logCustomPlacement("GameWon");
			canvas.BroadcastMessage("OnGameWon", SendMessageOptions.DontRequireReceiver);
		}
	}

	protected virtual void OnGameLost()
	{
	}

	/// <summary>
	/// A deal started before the game was won counts as a loss.
	/// </summary>
	protected virtual void OnDealStart()
	{
		if (!gameWon)
		{
			OnGameLost();
		}
		moveBuffer.Clear();
		gameWon = false;
		autocompletePrompted = false;
	}

	public void ResetGame()
	{
		foreach (var loc in locationMap)
		{
			loc.Value.ClearCards();
		}
		// gameWon and autocompletePrompted are left unchanged.
		moveBuffer.Clear();
		currentMove = null;
	}
}
