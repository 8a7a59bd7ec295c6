using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The face-down pile drawn from. Its cards lie under it, not in it, so taps reach the stock.
/// </summary>
public class JALVIBEXStock : JALVIBEXCardPile, IPointerDownHandler, IPointerUpHandler
{
	/// <summary>
	/// Whether an empty stock may take the reserve back; Vegas limits the passes.
	/// </summary>
	private bool stockEnabled = true;

	public override ECardLocation GetLocationEnum()
	{
		return ECardLocation.Stock;
	}

	public void SetStockEnabled(bool enabled)
	{
		stockEnabled = enabled;
	}

	public override void AddCard(JALVIBEXCard card)
	{
		cards.Add(card);
		card.IsFaceUp = false;
	}

	public override void FinishMove(JALVIBEXCard card)
	{
		card.transform.SetParent(transform.parent, true);
		card.transform.SetAsLastSibling();
		transform.SetAsLastSibling();
	}

	// Unity sends OnPointerUp only to an object that took the OnPointerDown.
	public void OnPointerDown(PointerEventData eventData)
	{
	}

	/// <summary>
	/// Draws, or when empty takes the reserve back, whatever the tap setting.
	/// </summary>
	public void OnPointerUp(PointerEventData eventData)
	{
		if (!JALVIBEXLayoutManager.GetInstance().IsInputEnabled()) return;
		JALVIBEXGameLogic logic = JALVIBEXGameLogic.GetInstance();
		if (cards.Count > 0)
			logic.PerformMove(logic.GetValidMoves(GetTopCard())[0]);
		else if (stockEnabled && logic.GetLocation(ECardLocation.Reserve).GetCardCount() > 0)
			logic.PerformMove(logic.GetValidMoves(null)[0]);
	}

	void OnLayoutChange()
	{
		foreach (JALVIBEXCard card in cards)
		{
			card.transform.position = transform.position;
		}
	}

	void OnDealStart()
	{
		stockEnabled = true;
	}

	void OnDealMoveComplete()
	{
		foreach (JALVIBEXCard card in cards)
		{
			FinishMove(card);
		}
	}
}
