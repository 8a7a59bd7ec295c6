using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A pile whose cards all lie at its own position, top card last: the stock and the foundation
/// piles. It registers itself as its location in Awake.
/// </summary>
public abstract class JALVIBEXCardPile : MonoBehaviour, ICardLocation
{
	protected List<JALVIBEXCard> cards = new List<JALVIBEXCard>();

	public abstract ECardLocation GetLocationEnum();

	protected virtual void Awake()
	{
		JALVIBEXGameLogic.GetInstance().RegisterLocation(GetLocationEnum(), this);
	}

	public int GetCardCount()
	{
		return cards.Count;
	}

	public JALVIBEXCard GetTopCard()
	{
		return cards.Count > 0 ? cards[cards.Count - 1] : null;
	}

	public Vector2 GetMoveLocation()
	{
		return transform.position.ToVector2();
	}

	/// <summary>
	/// Turns the card face up; the stock overrides this to turn it face down.
	/// </summary>
	public virtual void AddCard(JALVIBEXCard card)
	{
		card.IsFaceUp = true;
		cards.Add(card);
	}

	public void RemoveCard(JALVIBEXCard card)
	{
		cards.Remove(card);
	}

	public virtual void FinishMove(JALVIBEXCard card)
	{
		card.interactible = true;
		card.transform.SetParent(transform, true);
		card.transform.SetAsLastSibling();
	}

	public void ClearCards()
	{
		cards.Clear();
	}

	public Rect GetDropRect()
	{
		return this.rectTransform().GetWorldRect();
	}

	public CardLocationData GetData()
	{
		CardLocationData data = new CardLocationData();
		data.locationName = GetLocationEnum().ToString();
		data.cardIDs = cards.ConvertAll(c => c.ID);
		return data;
	}

	public void SetData(CardLocationData data)
	{
		JALVIBEXDealer dealer = FindObjectOfType<JALVIBEXDealer>();
		foreach (byte id in data.cardIDs)
		{
			JALVIBEXCard card = dealer.GetCardByID(id);
			card.transform.position = GetMoveLocation();
			AddCard(card);
			card.Location = GetLocationEnum();
			FinishMove(card);
		}
	}
}
