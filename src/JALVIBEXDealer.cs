using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Makes the 52 cards, deals new games and restores a saved one.
/// </summary>
public class JALVIBEXDealer : MonoBehaviour
{
	public GameObject cardPrefab;

	/// <summary>
	/// Indexed by card ID - 1.
	/// </summary>
	private JALVIBEXCard[] cards;
	private Canvas canvas;
	private bool dealing;
	/// <summary>
	/// The deal's tweens still running.
	/// </summary>
	private int tweensLeft;

	private void Awake()
	{
		canvas = GameObject.Find("MainCanvas").GetComponent<Canvas>();
		string[] ranks = "A,2,3,4,5,6,7,8,9,10,J,Q,K".Split(',');
		cards = new JALVIBEXCard[52];
		for (int i = 0; i < cards.Length; i++)
		{
			GameObject obj = Instantiate(cardPrefab);
			obj.SetActive(true);
			obj.transform.SetParent(canvas.transform, false);
			cards[i] = obj.GetComponent<JALVIBEXCard>();
			cards[i].ID = (byte)(i + 1);
			// e.g. "AS", "10H", "KD"
			obj.name = ranks[cards[i].Rank - 1] + "CDHS"[(int)cards[i].Suit];
		}
	}

	private void Start()
	{
		JALVIBEXGameLogic logic = JALVIBEXGameLogic.GetInstance();
		JALVIBEXGameLogic.GameStateData save = logic.GetSaveData();
		// A save without cards was made after a win or during a deal, so a new game is dealt.
		if (save == null || save.locationData.Count == 0)
		{
			Deal();
			return;
		}
		foreach (CardLocationData data in save.locationData)
		{
			logic.GetLocation((ECardLocation)System.Enum.Parse(typeof(ECardLocation), data.locationName)).SetData(data);
		}
	}

	public JALVIBEXCard GetCardByID(byte id)
	{
		return cards[id - 1];
	}

	public bool IsDealing()
	{
		return dealing;
	}

	/// <summary>
	/// Starts a new shuffled game. Input stays off until OnDealComplete.
	/// </summary>
	public void Deal()
	{
		JALVIBEXGameLogic logic = JALVIBEXGameLogic.GetInstance();
		dealing = true;
		JALVIBEXLayoutManager.GetInstance().DisableInput();
		JALVIBEXCard.ClearSelection();
		logic.ResetGame();
		canvas.BroadcastMessage("OnDealStart");

		List<JALVIBEXCard> deck = new List<JALVIBEXCard>(cards);
		JALVIBEXTableau tableau = FindObjectOfType<JALVIBEXTableau>();
		for (int i = 0; i < tableau.ColumnCount; i++)
		{
			for (int n = tableau.GetInitialColumnLength(i); n > 0; n--)
			{
				DealCard(deck, logic.GetLocation(ECardLocation.TableauA + i));
			}
		}
		while (deck.Count > 0)
		{
			DealCard(deck, logic.GetLocation(ECardLocation.Stock));
		}
	}

	/// <summary>
	/// Takes a random card out of the deck and sends it face down to the location. The last tween
	/// to end broadcasts OnDealMoveComplete.
	/// </summary>
	private void DealCard(List<JALVIBEXCard> deck, ICardLocation location)
	{
		int index = Random.Range(0, deck.Count);
		JALVIBEXCard card = deck[index];
		deck.RemoveAt(index);

		// Taken before AddCard, as the cards already there decide it.
		Vector2 dest = location.GetMoveLocation();
		card.IsFaceUp = false;
		card.transform.SetParent(canvas.transform, true);
		card.transform.SetAsLastSibling();
		location.AddCard(card);
		card.Location = location.GetLocationEnum();
		tweensLeft++;
		card.transform.DOMove(dest.ToVector3(), 0.25f * JALVIBEXSettingsManager.GetInstance().GetAnimationScale())
			.OnComplete(() => {
				if (--tweensLeft == 0) canvas.BroadcastMessage("OnDealMoveComplete");
			});
	}

	private void OnDealComplete()
	{
		dealing = false;
		JALVIBEXLayoutManager.GetInstance().EnableInput();
	}
}
