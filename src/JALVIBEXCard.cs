using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A card's ID, 1 to 52, gives its rank and suit: IDs 1 to 13 are the clubs from ace to king, then
/// come the diamonds, hearts and spades.
/// </summary>
public class JALVIBEXCard : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
	public enum ESuit { Clubs, Diamonds, Hearts, Spades }
	public enum EColor { Black, Red }

	public byte ID;
	public ECardLocation Location;
	public bool interactible;
	public bool IsFaceUp { get; set; }

	public int Rank { get { return (ID - 1) % 13 + 1; } }
	public ESuit Suit { get { return (ESuit)((ID - 1) / 13); } }
	public EColor Color { get { return (Suit == ESuit.Diamonds || Suit == ESuit.Hearts) ? EColor.Red : EColor.Black; } }

	/// <summary>
	/// A tapped card that had no move, for TryMove.
	/// </summary>
	private static JALVIBEXCard selection;

	private bool dragging;
	private Vector3 dragStart;
	private Canvas canvas;

	private void Awake()
	{
		canvas = GameObject.Find("MainCanvas").GetComponent<Canvas>();
	}

	public void Flip()
	{
		IsFaceUp = !IsFaceUp;
	}

	public static void ClearSelection()
	{
		selection = null;
	}

	public static void TryMove(ICardLocation location)
	{
		if (selection == null) return;
		foreach (JALVIBEXGameLogic.Move m in JALVIBEXGameLogic.GetInstance().GetValidMoves(selection))
		{
			if (m.destination == location.GetLocationEnum())
			{
				JALVIBEXGameLogic.GetInstance().PerformMove(m);
				return;
			}
		}
	}

	private bool AcceptsInput()
	{
		return JALVIBEXLayoutManager.GetInstance().IsInputEnabled() && interactible && IsFaceUp;
	}

	// Unity sends OnPointerUp only to an object that took the OnPointerDown.
	public void OnPointerDown(PointerEventData eventData)
	{
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		// OnPointerUp comes before OnEndDrag, so a drag is still marked here and is not a tap.
		if (dragging || !AcceptsInput()) return;
		canvas.BroadcastMessage("OnCardTap", SendMessageOptions.DontRequireReceiver);
		if (JALVIBEXSettingsManager.GetInstance().GetTapSetting() != JALVIBEXSettingsManager.TapSetting.On) return;
		List<JALVIBEXGameLogic.Move> moves = JALVIBEXGameLogic.GetInstance().GetValidMoves(this);
		if (moves.Count > 0) JALVIBEXGameLogic.GetInstance().PerformMove(moves[0]);
		else selection = this;
	}

	/// <summary>
	/// The cards stacked on this one are its children, so they are dragged along.
	/// </summary>
	public void OnBeginDrag(PointerEventData eventData)
	{
		dragging = AcceptsInput();
		if (!dragging) return;
		canvas.BroadcastMessage("OnCardDrag", SendMessageOptions.DontRequireReceiver);
		dragStart = transform.position;
		transform.SetParent(canvas.transform, true);
		transform.SetAsLastSibling();
	}

	public void OnDrag(PointerEventData eventData)
	{
		if (dragging) transform.position = eventData.position;
	}

	/// <summary>
	/// Makes the best valid move onto a location under the card, or else sends the card back.
	/// </summary>
	public void OnEndDrag(PointerEventData eventData)
	{
		if (!dragging) return;
		dragging = false;
		JALVIBEXGameLogic logic = JALVIBEXGameLogic.GetInstance();
		Rect rect = this.rectTransform().GetWorldRect();
		foreach (JALVIBEXGameLogic.Move m in logic.GetValidMoves(this))
		{
			if (logic.GetLocation(m.destination).GetDropRect().Overlaps(rect))
			{
				logic.PerformMove(m);
				return;
			}
		}
		// FinishMove makes the card interactible again and parents it back in its location.
		interactible = false;
		transform.DOMove(dragStart, 0.25f * JALVIBEXSettingsManager.GetInstance().GetAnimationScale())
			.OnComplete(() => logic.GetLocation(Location).FinishMove(this));
	}
}
