/*
 * Keeps one tableau column's cards bottom to top, lays them out downward with smaller gaps for
 * face-down cards, and turns the new top card face up whenever one is removed. Each flip is
 * recorded under the current move's moveID, so when that move is undone AddCard turns the card
 * back down. GetData and SetData write and restore the cards, face states and flip records.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

[System.Serializable]
public class TableauColumnData : CardLocationData
{
	public List<int> flipMoveIDs;
	public List<byte> flipCardIDs;
	public List<bool> cardsFaceUp;
}

public class JALVIBEXTableauColumn :  MonoBehaviour, ICardLocation, IPointerDownHandler, IPointerUpHandler
{
	/// <summary>
	/// Only grows the list's capacity; it never shrinks it or adds cards.
	/// </summary>
	public int InitialCardCount {
		get{ return initialCount; }
		set { 
			initialCount = value;
			if (cards.Capacity < value)
				cards.Capacity = value;
		}
	}

	public int CardCount{ get{ return cards.Count; } }
	/// <summary>
	/// Index 0 maps to TableauA and 25 to TableauZ; set this before Register, as Awake leaves the
	/// location Invalid.
	/// </summary>
	public int ColumnIndex {
		get { return columnIndex; }
		set{ columnIndex = value; cardLocation = ECardLocation.TableauA + value; }
	}
		
	public float faceDownSeparation = 20.0f;
	public float faceUpSeparation = 40.0f;

	// member variables
	private ECardLocation cardLocation;
	private int columnIndex;
	private List<JALVIBEXCard> cards;
	private Dictionary<int, byte> flipTimes;
	private int initialCount;

	private Canvas canvas;

	private void Awake() 
	{
		cards = new List<JALVIBEXCard>();
		flipTimes = new Dictionary<int, byte>();
		canvas = GameObject.Find("MainCanvas").GetComponent<Canvas>();

		cardLocation = ECardLocation.Invalid;
	}

	public void Register()
	{
		JALVIBEXGameLogic.GetInstance().RegisterLocation(cardLocation, this);
	}

	/// <summary>
	/// Returns where the next card goes: one gap per held card below the column top. Gaps scale by
	/// canvas scale times a hundredth of the column height, so at height 200 and scale 1 a face-up
	/// card adds 80 units. During an undo, the card that move flipped is spaced as face-down,
	/// matching the layout once AddCard turns it back.
	/// </summary>
	public Vector2 GetMoveLocation()
	{
		Vector2 pos = transform.position.ToVector2();
		float scale = canvas.transform.localScale.y;
		float size = (transform as RectTransform).rect.height * 0.01f;
		float mul = scale * size;
		JALVIBEXGameLogic.Move currentMove = JALVIBEXGameLogic.GetInstance().GetCurrentMove();
		byte flippedCardID = (currentMove != null && flipTimes.ContainsKey(currentMove.moveID)) ? flipTimes[currentMove.moveID] : (byte)0;

		for (int i = 0; i < cards.Count; i++) {
			if (!cards[i].IsFaceUp || cards[i].ID == flippedCardID) {
				pos.y -= faceDownSeparation * mul;
			} else {
				pos.y -= faceUpSeparation * mul;
			}
		}
		return pos;
	}

	void UpdateLayout()
	{
		Vector2 position = transform.position.ToVector2();
		float scale = canvas.transform.localScale.y;
		float size = (transform as RectTransform).rect.height * 0.01f;
		float mul = scale * size;
		for (int i = 0; i < cards.Count; ++i)
		{
			cards[i].transform.position = position.ToVector3();
			if (!cards[i].IsFaceUp)
			{
				position.y -= faceDownSeparation * mul;
			}
			else
			{
				position.y -= faceUpSeparation * mul;
			}
		}
	}

	public void OnLayoutChange()
	{
		UpdateLayout();
	}

	void Update()
	{
	}

	public int GetCardCount()
	{
		return cards.Count;
	}

	public ECardLocation GetLocationEnum()
	{
		return cardLocation;
	}

	public void AddCard(JALVIBEXCard card)
	{
		JALVIBEXGameLogic.Move currentMove = JALVIBEXGameLogic.GetInstance().GetCurrentMove();
		// Undoing a move that flipped a card here turns it face down again and drops the record.
		if (currentMove != null && EMoveFlag.Undo.IsSet(currentMove.flags))
		{
			if (flipTimes.ContainsKey(currentMove.moveID))
			{
                JALVIBEXDealer dealer = GameObject.FindObjectOfType<JALVIBEXDealer>();
                byte id = flipTimes[currentMove.moveID];
                JALVIBEXCard flippedCard = dealer.GetCardByID(id);
                flipTimes.Remove(currentMove.moveID);
                if (flippedCard.IsFaceUp) flippedCard.Flip();
			}
		}
		cards.Add(card);
	}

	public void RemoveCard(JALVIBEXCard card)
	{
		cards.Remove(card);
		FlipTopCard();
	}

	public JALVIBEXCard GetCard(int index)
	{
		if (index >= cards.Count || index < 0)
			return null;
		return cards[index];
	}

	public int GetCardIndex(JALVIBEXCard card)
	{
		return cards.IndexOf(card);
	}

	/// <summary>
	/// The flip is recorded only while a move is current.
	/// </summary>
	public void FlipTopCard()
	{
		if (cards.Count == 0)
			return;
	
		JALVIBEXCard topCard = cards[cards.Count-1];
		if (!topCard.IsFaceUp)
		{
			topCard.Flip();
			JALVIBEXGameLogic.Move currentMove = JALVIBEXGameLogic.GetInstance().GetCurrentMove();
			if (currentMove != null) flipTimes[currentMove.moveID] = topCard.ID;
		}
	}

	public JALVIBEXCard GetTopCard()
	{
		return cards.Count > 0 ? cards[cards.Count-1] : null;
	}

	/// <summary>
	/// Parenting each card to the one below means dragging a card carries every card above it.
	/// </summary>
	public void FinishMove(JALVIBEXCard card)
	{
		int index = cards.IndexOf(card);
		if (index > 0) card.transform.SetParent(cards[index-1].transform, true);
		else card.transform.SetParent(transform, true);
		card.interactible = true;
		Transform t = card.transform;
		while (t.childCount > 0)
		{
			t = t.GetChild(0);
			t.GetComponent<JALVIBEXCard>().interactible = true;
		}
	}

	private void OnDealMoveComplete()
	{
		for (int i = 0; i < cards.Count; i++)
		{
			FinishMove(cards[i]);
		}
	}

	public void ClearCards()
	{
		cards.Clear();
		flipTimes.Clear();
	}

	public bool IsComplete()
	{
		// True when empty or when the bottom card is face up.
		return cards.Count == 0 || cards[0].IsFaceUp;
	}

	public Rect GetDropRect()
	{
		if (cards.Count == 0)
			return (transform as RectTransform).GetWorldRect();
		else if (cards.Count == 1)
			return (cards[0].transform as RectTransform).GetWorldRect();
		return (cards[0].transform as RectTransform).GetWorldRect().Combine((cards[cards.Count-1].transform as RectTransform).GetWorldRect());
	}

	public CardLocationData GetData()
	{
		var data = new TableauColumnData();
		data.locationName = GetLocationEnum().ToString();
		data.cardIDs = new List<byte>();
		data.cardsFaceUp = new List<bool>();
		for (int i = 0; i < cards.Count; i++)
		{
			data.cardIDs.Add(cards[i].ID);
			data.cardsFaceUp.Add(cards[i].IsFaceUp);
		}
		data.flipMoveIDs = new List<int>();
		data.flipCardIDs = new List<byte>();
		foreach (KeyValuePair<int, byte> kvp in flipTimes)
		{
			data.flipMoveIDs.Add(kvp.Key);
			data.flipCardIDs.Add(kvp.Value);
		}
		return data;
	}

	/// <summary>
	/// Expects a TableauColumnData. Each card is placed before it is added so it lands one gap
	/// below the previous card; flip records are restored last.
	/// </summary>
	public void SetData(CardLocationData data)
	{
		JALVIBEXDealer dealer = GameObject.FindObjectOfType<JALVIBEXDealer>();
		TableauColumnData column = data as TableauColumnData;
		for (int i = 0; i < data.cardIDs.Count; i++)
		{
			JALVIBEXCard card = dealer.GetCardByID(data.cardIDs[i]);
			card.transform.position = GetMoveLocation();
			AddCard(card);
			card.IsFaceUp = column.cardsFaceUp[i];
			card.Location = GetLocationEnum();
			FinishMove(card);
		}

		for (int i = 0; i < column.flipMoveIDs.Count; i++)
		{
			flipTimes.Add(column.flipMoveIDs[i], column.flipCardIDs[i]);
		}
	}

	public void OnPointerDown(PointerEventData eventData)
	{
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		if (JALVIBEXSettingsManager.GetInstance().GetTapSetting() == JALVIBEXSettingsManager.TapSetting.On)
		{
			JALVIBEXCard.TryMove(this);
		}
	}
}
