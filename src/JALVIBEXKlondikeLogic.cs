/*
 * Supplies Klondike rules on top of the shared game logic. GetValidMoves lists each legal move for
 * a card with its score, under Standard or Vegas scoring and draw-1 or draw-3 play. The other
 * overrides decide wins, autocomplete, time penalties and score clamping. Each deal reads the draw
 * and scoring options from the settings manager and resets the score counter. After every move,
 * OnPerformMove tracks passes through an empty stock and offers a give-up prompt once the player
 * looks stuck. Wins and losses update streaks and the best time, moves and scores in PlayerPrefs.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

public class JALVIBEXKlondikeLogic : JALVIBEXGameLogic
{
	// Enums

	public enum KlondikeScoreType { None, Standard, Vegas }

	// Variables

	// -- Serialized Fields --

	[SerializeField] private int	 timePenalty = -2;								// The amount of points awarded for each time interval for unplaysessions
	[SerializeField] private int	 timePenaltyInterval = 10;						// The time interval at which points are subtracted as a time penalty

	/// <summary>
	/// Counts passes through the stock with no productive move in between; CheckPlayerStuck acts
	/// once timesShuffled reaches 2.
	/// </summary>
	private ShufflingCards shufflingCards;

	/// <summary>
	/// Both arrays are filled from the scene in Start, before base.Start runs.
	/// </summary>
	private JALVIBEXFoundationPile[] foundation;
	private JALVIBEXTableauColumn[] tableau;

	// Structs

	private struct ShufflingCards
	{
		public int currentStock;
		public int timesShuffled;
	}

	// NOTE: refactored to store players choice of 3 or 1 Draw switch
	// NOTE: refactored to store selected scoring option selection
	private KlondikeSettings klondikeSettings;

	[Serializable]
	private class KlondikeSettings : GameSettings
	{
		/// <summary>
		/// Kept with the game settings, so a restored game keeps the draw and scoring mode it was
		/// dealt with. OnDealStart overwrites both from the settings manager for each new deal.
		/// </summary>
		public bool draw3 = false;
		public KlondikeScoreType scoreType = KlondikeScoreType.Standard;
	}

	// -- Public Functions --

	public JALVIBEXKlondikeLogic ()
	{
		
	}

	// -- Protected Functions --

	protected override void Awake()
	{
		base.Awake();
		if(settings == null) settings = new KlondikeSettings();
		// settings comes from base.Awake; when there is none, a fresh KlondikeSettings with draw-1
		// Standard defaults is used.
		klondikeSettings = settings as KlondikeSettings;
		// A restored game shows or hides its score as its score type did at the deal.
		GameObject.FindObjectOfType<JALVIBEXScoreCounter>().SetEnabled(!(klondikeSettings.scoreType == KlondikeScoreType.None));
		shufflingCards = new ShufflingCards();
	}
	
	protected override void OnDealStart()
	{
		base.OnDealStart();

		// Set and apply scoring option selection
		klondikeSettings.draw3 = JALVIBEXSettingsManager.GetInstance().GetBool("klondike.draw3");
		// The stored int is cast straight to the enum in declaration order: 0 None, 1 Standard, 2
		// Vegas.
		klondikeSettings.scoreType = (KlondikeScoreType)JALVIBEXSettingsManager.GetInstance().GetInt("klondike.scoreType");

		JALVIBEXScoreCounter scoreCounter = GameObject.FindObjectOfType<JALVIBEXScoreCounter>();
		// Vegas starts at -52; the other modes start at 0.
		scoreCounter.SetScore((klondikeSettings.scoreType == KlondikeScoreType.Vegas) ? -52 : 0);
		scoreCounter.SetEnabled(!(klondikeSettings.scoreType == KlondikeScoreType.None));
		
	}
	
	protected override void Start ()
	{
		// The ad SDK is started only from onPoliciesCompleted, after the consent value has been
		// set.
		bfgManager.addPolicyListener (willShowPolicies, onPoliciesCompleted);
		foundation = GameObject.FindObjectsOfType<JALVIBEXFoundationPile>();
		tableau = GameObject.FindObjectsOfType<JALVIBEXTableauColumn>();
		base.Start();
		ResetShufflingCards();
	}

	void willShowPolicies (string policies)
	{
		Debug.Log ("JALVIBEXKlondikeLogic willShowPolicies: " + policies);
	}

	void onPoliciesCompleted (string completedPolicies)
	{
		Debug.Log ("JALVIBEXKlondikeLogic onPoliciesCompleted: " + completedPolicies);

		/*
		Per Ironsource mediation integration documentation:
		https://developers.ironsrc.com/ironsource-mobile/unity/ironsource-mediation-migration-guide/#step-3
		
		Note: As the SDK requires an explicit consent value even if the consent value is ‘false’ (non-consenting child user),
		the publisher should pass a consent value (true/false) depending on device OS (iOS\Android) and regulation.
		This value will override Madvertise’s consent status which relies on your privacy settings
		*/
		IronSource.Agent.setConsent(bfgManager.didAcceptPolicyControl("THIRDPARTYTARGETEDADVERTISING"));

		// if the player hasn't consented to targeted advertising, set it up so that we only give them non-targeted advertising
		bfgManager.setLimitEventAndDataUsage (!bfgManager.didAcceptPolicyControl("THIRDPARTYTARGETEDADVERTISING"));
		JALVIBEXAdManager.GetInstance ().StartIronsource ();
	}
	
	public override bool IsGameWon()
	{
		// Falls back to counting cards: each foundation pile found in the scene must hold 13.
		if (base.IsGameWon()) return true;

		foreach(JALVIBEXFoundationPile p in foundation)
		{
			if(p.GetCardCount() < 13)
				return false;
		}
		return true;
	}
	
	protected override bool CanAutocomplete()
	{
		foreach(JALVIBEXTableauColumn t in tableau)
		{
			if(!t.IsComplete())
				return false;
		}
		// In draw-3 or Vegas play, the stock and reserve together may hold at most one card.
		// Draw-1 Standard only needs every tableau column complete.
		if (klondikeSettings.draw3 || (klondikeSettings.scoreType == KlondikeScoreType.Vegas))
		{
			int stockCardCount = GameObject.FindObjectOfType<JALVIBEXStock>().GetCardCount();
			int reserveCardCount = GameObject.FindObjectOfType<JALVIBEXReserve>().GetCardCount();
			if (stockCardCount + reserveCardCount > 1)	return false;
		}
		return true;
	}
	
	public void ShowNoMovesAvailablePrompt()
	{
		UtilityFunctions.ShowDialogPrompt(JALVIBEXStrings.GetString("no_moves_prompt_title"), JALVIBEXStrings.GetString("no_moves_prompt_message"), 
		                                  JALVIBEXStrings.GetString("button_give_up"), JALVIBEXStrings.GetString("button_cancel"), 
		                                    (result) =>
		                                  {
			if(result)
			{
				var dialogObject = GameObject.Find("DealDialog");

				JALVIBEXDialog dealDialog = (JALVIBEXDialog)dialogObject.GetComponent(typeof(JALVIBEXDialog));

				dealDialog.Show();
			
			}
		});
	}
	
	protected override bool CanMakeMove()
	{
		foreach(ICardLocation location in locationMap.Values)
		{
			JALVIBEXCard topCard = location.GetTopCard();
			if(topCard != null)
			{
				List<JALVIBEXGameLogic.Move> validMoves = GetValidMoves(topCard);
				foreach(JALVIBEXGameLogic.Move m in validMoves)
				{
					// A move counts unless it is a stock draw or goes from one foundation pile to
					// another. Flipping through the stock or shifting aces between piles therefore
					// does not count as a move the player can make.
					if((m.source != JALVIBEXGameLogic.ECardLocation.Stock || m.destination != JALVIBEXGameLogic.ECardLocation.Reserve)
					&& ((m.source < JALVIBEXGameLogic.ECardLocation.FoundationStart || m.source > JALVIBEXGameLogic.ECardLocation.FoundationEnd) ||
						(m.destination < JALVIBEXGameLogic.ECardLocation.FoundationStart || m.destination > JALVIBEXGameLogic.ECardLocation.FoundationEnd)))
							return true;
				}
			}
		}
		return false;
	}

	// Shows a dialog asking the user if they want to give up or retry
	protected override void CheckPlayerStuck()
	{
		// Checked only after two passes through an empty stock; the count is reset first, so a
		// further prompt needs two more passes.
		if(shufflingCards.timesShuffled >= 2 && !CanMakeMove())
		{
			ResetShufflingCards();
			ShowNoMovesAvailablePrompt();
		}
	}
	
	protected void CheckMoveEffectiveness(JALVIBEXGameLogic.Move move)
	{
		// Tableau-to-tableau and tableau-to-foundation moves reset the pass count, as do reserve
		// moves to the tableau or a foundation. A stock draw may add to it, and any other move
		// leaves it unchanged.
		if((move.source >= JALVIBEXGameLogic.ECardLocation.TableauStart && move.source <= JALVIBEXGameLogic.ECardLocation.TableauEnd) &&
			(move.destination >= JALVIBEXGameLogic.ECardLocation.TableauStart && move.destination <= JALVIBEXGameLogic.ECardLocation.TableauEnd))
		{
			ResetShufflingCards();
		}
		else if((move.source >= JALVIBEXGameLogic.ECardLocation.TableauStart && move.source <= JALVIBEXGameLogic.ECardLocation.TableauEnd) &&
			(move.destination >= JALVIBEXGameLogic.ECardLocation.FoundationStart && move.destination <= JALVIBEXGameLogic.ECardLocation.FoundationEnd))
		{
			ResetShufflingCards();
		}
		else if(move.source == JALVIBEXGameLogic.ECardLocation.Reserve &&
			(move.destination >= JALVIBEXGameLogic.ECardLocation.TableauStart && move.destination <= JALVIBEXGameLogic.ECardLocation.TableauEnd))
		{
			ResetShufflingCards();
		}
		else if(move.source == JALVIBEXGameLogic.ECardLocation.Reserve &&
			(move.destination >= JALVIBEXGameLogic.ECardLocation.FoundationStart && move.destination <= JALVIBEXGameLogic.ECardLocation.FoundationEnd))
		{
			ResetShufflingCards();
		}
		else if(move.source == JALVIBEXGameLogic.ECardLocation.Stock &&
			(move.destination == JALVIBEXGameLogic.ECardLocation.Reserve))
		{
			IncrementShufflingCards();
		}
	}
	
	private void OnDealComplete()
	{
		ResetShufflingCards();
	}

	private void OnPerformMove(JALVIBEXGameLogic.Move move)
	{
		CheckMoveEffectiveness(move);
		CheckPlayerStuck();
	}
	
	protected void ResetShufflingCards()
	{
		shufflingCards.timesShuffled = 0;
	}
	
	protected void IncrementShufflingCards()
	{
		// A pass is counted only when the stock reads empty at this point; currentStock is written
		// here and used only for this test.
		shufflingCards.currentStock = GameObject.FindObjectOfType<JALVIBEXStock>().GetCardCount();
		
		if(shufflingCards.currentStock == 0)
			shufflingCards.timesShuffled++;
	}
	
	public override int GetTimePenalty()
	{
		// Vegas has no time penalty; the other modes return timePenalty, which defaults to -2,
		// applied per timePenaltyInterval, which defaults to 10.
		if (klondikeSettings.scoreType == KlondikeScoreType.Vegas) return 0;
		return timePenalty;
	}
	
	public override int GetTimePenaltyInterval()
	{
		return timePenaltyInterval;
	}
	
	protected override int ClampScore(int score)
	{
		// Vegas returns the score unchanged, skipping whatever limits base.ClampScore applies.
		if (klondikeSettings.scoreType == KlondikeScoreType.Vegas) return score;
		return base.ClampScore(score);
	}

	protected override void OnGameLost()
	{
		// log games lost
		int gamesLost = PlayerPrefs.GetInt("klondike.gamesLost", 0);
		// A loss raises the lifetime loss count and ends the current win streak.
		gamesLost++;
		PlayerPrefs.SetInt("klondike.gamesLost", gamesLost);

		// reset streak
		PlayerPrefs.SetInt("klondike.currentStreak", 0);
	}
	
	// -- Protected Functions --

	protected override void UpdateHighScores()
	{
		// log game win
		int gamesWon = PlayerPrefs.GetInt("klondike.gamesWon", 0);
		gamesWon++;
		PlayerPrefs.SetInt("klondike.gamesWon", gamesWon);

		// increment current streak
		int currentStreak = PlayerPrefs.GetInt("klondike.currentStreak", 0);
		currentStreak++;
		PlayerPrefs.SetInt("klondike.currentStreak", currentStreak);

		// check longest streak
		int longestStreak = PlayerPrefs.GetInt("klondike.longestStreak", 0);
		if (currentStreak > longestStreak)
		{
			longestStreak = currentStreak;
			PlayerPrefs.SetInt("klondike.longestStreak", longestStreak);
		}
		
		bool showTimerAndMoves = JALVIBEXSettingsManager.GetInstance().GetBool("preferences.showTimeMoves");
		if (showTimerAndMoves)
		{
			// check best time
			JALVIBEXTimer timer = GameObject.FindObjectOfType<JALVIBEXTimer>();
			// A missing key defaults to int.MaxValue here, so the first win always sets the
			// record. GetHighScoreStrings reads the same keys with a default of 0 and shows "-"
			// for that.
			int bestTime = PlayerPrefs.GetInt("klondike.bestTime", int.MaxValue);
			if (timer.Seconds < bestTime)
			{
				bestTime = timer.Seconds;
				PlayerPrefs.SetInt("klondike.bestTime", bestTime);
			}

			// check best moves
			JALVIBEXMoveCounter moveCounter = GameObject.FindObjectOfType<JALVIBEXMoveCounter>();
			int bestMoves = PlayerPrefs.GetInt("klondike.bestMoves", int.MaxValue);
			if (moveCounter.GetMoves() < bestMoves)
			{
				bestMoves = moveCounter.GetMoves();
				PlayerPrefs.SetInt("klondike.bestMoves", bestMoves);
			}
		}

		// check best score
		if (klondikeSettings.scoreType != KlondikeScoreType.None)
		{
			JALVIBEXScoreCounter scoreCounter = GameObject.FindObjectOfType<JALVIBEXScoreCounter>();
			// Vegas and Standard records are kept under separate keys.
			string playerPrefs = (klondikeSettings.scoreType == KlondikeScoreType.Vegas) ? "klondike.bestVegasScore" : "klondike.bestStandardScore";
			// An int.MinValue default lets any first score, even a negative Vegas one, become the
			// best.
			int bestScore = PlayerPrefs.GetInt(playerPrefs, int.MinValue);
			if (scoreCounter.GetScore() > bestScore)
			{
				bestScore = scoreCounter.GetScore();
				PlayerPrefs.SetInt(playerPrefs, bestScore);
			}
		}
	}
	
	public override Dictionary<string, string> GetHighScoreStrings()
	{
		Dictionary<string, string> highScores = new Dictionary<string, string>();

		bool showTimerAndMoves = JALVIBEXSettingsManager.GetInstance().GetBool("preferences.showTimeMoves");
		if (showTimerAndMoves)
		{
			highScores["currentTime"] = JALVIBEXTimer.FormatTime(GameObject.FindObjectOfType<JALVIBEXTimer>().Seconds);
			int bestTime = PlayerPrefs.GetInt("klondike.bestTime", 0);
			highScores["bestTime"] = (bestTime > 0) ? JALVIBEXTimer.FormatTime(bestTime) : "-";
			
			highScores["currentMoves"] = GameObject.FindObjectOfType<JALVIBEXMoveCounter>().GetMoves().ToString();
			int bestMoves = PlayerPrefs.GetInt("klondike.bestMoves", 0);
			highScores["bestMoves"] = (bestMoves > 0) ? bestMoves.ToString() : "-";
		}
		else
		{
			// The chained assignment sets all four entries to "-".
			highScores["currentTime"] = highScores["bestMoves"] = highScores["currentMoves"] = highScores["bestTime"] = "-";
		}

		switch (klondikeSettings.scoreType)
		{
			case KlondikeScoreType.None:
				highScores["currentScore"] = highScores["bestScore"] = "-";
				break;
			case KlondikeScoreType.Standard:
				highScores["currentScore"] = GameObject.FindObjectOfType<JALVIBEXScoreCounter>().GetScore().ToString();
				int bestStandardScore = PlayerPrefs.GetInt("klondike.bestStandardScore", Int32.MinValue);
				highScores["bestScore"] = (bestStandardScore > Int32.MinValue) ? bestStandardScore.ToString() : "-";
				break;
			case KlondikeScoreType.Vegas:
				highScores["currentScore"] = GameObject.FindObjectOfType<JALVIBEXScoreCounter>().GetScore().ToString();
				int bestVegasScore = PlayerPrefs.GetInt("klondike.bestVegasScore", Int32.MinValue);
				highScores["bestScore"] = (bestVegasScore > Int32.MinValue) ? bestVegasScore.ToString() : "-";
				break;
		}

		return highScores;
	}

	/// <summary>
	/// Counts the buffered moves that returned the reserve to the stock.
	/// </summary>
	int GetCycleCount()	{ return moveBuffer.FindAll(m => m.destination == (byte)ECardLocation.Stock).Count; }
	
	void OnUndo(object move)
	{
		// Only undoing a stock draw in Vegas matters. The stock is re-enabled while fewer than 3
		// (draw-3) or 1 (draw-1) recycle moves remain buffered; for example, draw-1 with no
		// recycle buffered gives 0 < 1, so the stock is enabled.
		if (klondikeSettings.scoreType != KlondikeScoreType.Vegas) return;
		if ((move as Move).source != ECardLocation.Stock) return;
			JALVIBEXStock stock = GameObject.FindObjectOfType<JALVIBEXStock>();
			int cycleCount = GetCycleCount();
			int cycleLimit = klondikeSettings.draw3 ? 3 : 1;
			stock.SetStockEnabled(cycleCount < cycleLimit);
	}
	
	public override List<Move> GetValidMoves(JALVIBEXCard card)
	{
		List<Move> moveList = new List<Move>();
		
		// A null card stands for recycling the reserve back into the stock. This scores 0 in Vegas
		// and -100 in draw-1 Standard or None. In draw-3 it scores 0 for the first two recycles
		// and -20 from the third on, once GetCycleCount reaches 2.
		if(card == null)
		{
			int stockScore;
			if (klondikeSettings.scoreType == KlondikeScoreType.Vegas)
			{
				stockScore = 0;
			}
			else if (klondikeSettings.draw3)
			{
				if (GetCycleCount() >= 2)	stockScore = -20;
							else	stockScore = 0;
			}
			else
			{
				stockScore = -100;
			}
			moveList.Add(new Move(ECardLocation.Reserve, ECardLocation.Stock, stockScore, 0, JALVIBEXGameLogic.EMoveFlag.Multiple.Value()));
			return moveList;
		}
		
		ECardLocation source = card.Location;
		bool vegas = klondikeSettings.scoreType == KlondikeScoreType.Vegas;
		if(source == JALVIBEXGameLogic.ECardLocation.Stock)
		{
			JALVIBEXStock stock = GameObject.FindObjectOfType<JALVIBEXStock>();
			// Draw-3 takes up to three cards, fewer when the stock holds less; draw-1 takes one.
			int numCards = (klondikeSettings.draw3)? Mathf.Min(3, stock.GetCardCount()) : 1;

			// When this draw empties the stock in Vegas, the stock stays usable only while the
			// buffered recycle count is under 2 (draw-3) or 0 (draw-1). Draw-1 therefore disables
			// it on the last card, and draw-3 does so after two recycles.
			if (numCards == stock.GetCardCount() && vegas)
			{
				int cycleCount = GetCycleCount();
				int cycleLimit = klondikeSettings.draw3? 2 : 0;
				stock.SetStockEnabled(cycleCount < cycleLimit);
			}

			// Here the fourth Move argument is the card count, while the other moves pass a card
			// ID in that place.
			moveList.Add (new Move(source, ECardLocation.Reserve, 0, numCards, JALVIBEXGameLogic.EMoveFlag.Multiple.Value()));
		}
		else if(source == JALVIBEXGameLogic.ECardLocation.Reserve)
		{
			JALVIBEXFoundationPile[] piles = GameObject.FindObjectsOfType<JALVIBEXFoundationPile>();
			
			for(int i = 0; i < piles.Length; i++)
			{
				JALVIBEXCard endCard = piles[i].GetTopCard();
				// Foundation rule: an ace onto an empty pile, or the next rank of the same suit.
				// Reserve-to-foundation scores 10, or 5 in Vegas.
				if((endCard == null && card.Rank == 1) ||
				   (endCard != null && endCard.Suit == card.Suit &&
				   endCard.Rank == (card.Rank - 1)))
				{
					moveList.Add(new Move(source, piles[i].GetLocationEnum(), vegas? 5 : 10, card.ID));
				}
			}
			
			List<JALVIBEXTableauColumn> columns = GameObject.FindObjectsOfType<JALVIBEXTableauColumn>().ToList();
			
			for(int i = 0; i < columns.Count; i++)
			{
				JALVIBEXCard endCard = columns[i].GetTopCard();
				
				// Tableau rule: a king onto an empty column, or a card one rank lower than the top
				// card and of the other colour. Reserve-to-column scores 5, or 0 in Vegas.
				if((endCard == null && card.Rank == 13) || 
				   (endCard != null && endCard.Rank == (card.Rank + 1) && endCard.Color != card.Color))
				{
					moveList.Add(new Move(source, columns[i].GetLocationEnum(), vegas? 0 : 5, card.ID));
				}
			}
		}
		else if(source.IsTableau())
		{
			List<JALVIBEXTableauColumn> columns = GameObject.FindObjectsOfType<JALVIBEXTableauColumn>().ToList();
			JALVIBEXTableauColumn sourceColumn = locationMap[source] as JALVIBEXTableauColumn;
			// Removing the source column keeps a card from being offered a move onto its own
			// column.
			columns.Remove(sourceColumn);
			
			int index = sourceColumn.GetCardIndex(card);
			bool isLastInColumn = (index == sourceColumn.CardCount - 1);
			// The card under the moved one; if it is face down, the move exposes it and earns a
			// 5-point reveal bonus.
			JALVIBEXCard cardBelow = sourceColumn.GetCard(index - 1);
			
			bool cardBelowIsFaceDown = (cardBelow != null && cardBelow.IsFaceUp == false);
			int revealBonus = cardBelowIsFaceDown ? 5 : 0;
			
			// Only the last card of a column is offered foundation moves; deeper cards get column
			// moves only.
			if(isLastInColumn)
			{
				JALVIBEXFoundationPile[] piles = GameObject.FindObjectsOfType<JALVIBEXFoundationPile>();

				// By operator precedence this is 5 in Vegas and 10 plus revealBonus otherwise,
				// e.g. 15 when a face-down card is exposed.
				int points = vegas? 5 : 10 + revealBonus;
				
				for(int i = 0; i < piles.Length; i++)
				{
					JALVIBEXCard endCard = piles[i].GetTopCard();
					if((endCard == null && card.Rank == 1) ||
					   (endCard != null && endCard.Suit == card.Suit &&
					     endCard.Rank == (card.Rank - 1)))
					{
						moveList.Add(new Move(source, piles[i].GetLocationEnum(), points,card.ID));
					}
				}
			}
			
			for(int i = 0; i < columns.Count; i++)
			{
				JALVIBEXCard endCard = columns[i].GetTopCard();
				if((endCard == null && card.Rank == 13) ||
			       (endCard != null && endCard.Rank == (card.Rank + 1) && endCard.Color != card.Color))
				{
					// Column-to-column moves earn only the reveal bonus, and nothing in Vegas.
					moveList.Add(new Move(source, columns[i].GetLocationEnum(), vegas? 0 : revealBonus, card.ID));
				}
			}
		}
		else if(source.IsFoundation())
		{
			// Only Aces can be moved into empty pile
			if (card.Rank == 1)
			{
				List<JALVIBEXFoundationPile> foundationPiles = GameObject.FindObjectsOfType<JALVIBEXFoundationPile>().ToList();
				JALVIBEXFoundationPile sourceFoundationPile = locationMap[source] as JALVIBEXFoundationPile;
				foundationPiles.Remove(sourceFoundationPile);
				// Try not to move aces between two empty piles. Try to leave last one empty, if possible
				foundationPiles.Sort((JALVIBEXFoundationPile a, JALVIBEXFoundationPile b) => {return (a.GetLocationEnum() < b.GetLocationEnum()) ? -1 : 1;});
				for (int i = 0; i < foundationPiles.Count; i++)
				{
					if (foundationPiles[i].GetCardCount() == 0)
					{
						// Marked Free with a score of 0, so moving an ace between empty piles
						// costs nothing.
						moveList.Add(new Move(source, foundationPiles[i].GetLocationEnum(), 0, card.ID, JALVIBEXGameLogic.EMoveFlag.Free.Value()));
					}
				}
			}
			else
			{
				JALVIBEXTableauColumn[] columns = GameObject.FindObjectsOfType<JALVIBEXTableauColumn>();
				for(int i = 0; i < columns.Length; i++)
				{
					JALVIBEXCard endCard = columns[i].GetTopCard();
					if (endCard != null && endCard.Rank == (card.Rank + 1) && endCard.Color != card.Color)
					{
						// Taking a card back off a foundation costs 15 points, or 5 in Vegas.
						// Insert(0) puts each such move at the head, and this branch returns
						// before the score sort below.
						moveList.Insert(0, new Move(source, columns[i].GetLocationEnum(), vegas? -5 : -15, card.ID));
					}
				}
			}
			
			moveList.RemoveAll(m => m.destination == JALVIBEXGameLogic.ECardLocation.Invalid);
			return moveList;
		}
		
		moveList.RemoveAll(m => m.destination == JALVIBEXGameLogic.ECardLocation.Invalid);
		
		// Highest score first, with ties going to the lower destination enum. For example, scores
		// 10, 15 and 15 to destinations 3, 9 and 5 sort as 15 to 5, then 15 to 9, then 10 to 3.
		moveList.Sort((Move a, Move b) => {
			return a.score != b.score? b.score - a.score : (a.destination < b.destination? -1 : 1);
		});
		
		return moveList;
	}
}
