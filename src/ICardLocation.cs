using UnityEngine;

/// <summary>
/// A place that holds cards: the stock, the reserve, a foundation pile or a tableau column.
/// </summary>
public interface ICardLocation
{
	int GetCardCount();
	JALVIBEXCard GetTopCard();
	/// <summary>
	/// Where the next card added will lie, in world coordinates.
	/// </summary>
	Vector2 GetMoveLocation();
	ECardLocation GetLocationEnum();
	void AddCard(JALVIBEXCard card);
	void RemoveCard(JALVIBEXCard card);
	/// <summary>
	/// Called when a card's tween ends, to parent it in this location.
	/// </summary>
	void FinishMove(JALVIBEXCard card);
	void ClearCards();
	Rect GetDropRect();
	CardLocationData GetData();
	void SetData(CardLocationData data);
}
