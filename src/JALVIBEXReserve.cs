/*
 * Keeps the face-up pile of drawn cards, laying them out in up to three slots when the
 * "klondike.draw3" setting is on and in a single spot otherwise. In Awake it registers itself with
 * the game logic as the Reserve location; other code then adds and removes cards and asks where
 * the next card should land. Position changes are tweened when cards are added or removed and set
 * at once when the layout is rebuilt. Pointer and drag events on the pile are handed to its top
 * card, and the card IDs can be saved and restored in bottom-to-top order.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class JALVIBEXReserve : MonoBehaviour, ICardLocation, IPointerDownHandler, IPointerUpHandler, IBeginDragHandler, IEndDragHandler, IDragHandler{
    List<JALVIBEXCard> cards;
    public GameObject cardPrefab;
    Canvas canvas;

    void Awake() {
        cards = new List<JALVIBEXCard>();
        canvas = GameObject.Find("MainCanvas").GetComponent<Canvas>();
        JALVIBEXGameLogic.GetInstance().RegisterLocation(ECardLocation.Reserve, this);
    }

    //compute (x, y) coordinate of reserve card slot
    Vector2 GetSlotPosition(int slot) {
        // Slot positions are world coordinates, so rect widths are multiplied by the canvas scale;
        // with draw3 slot 0 sits at the left edge, slot 1 at the centre and any higher slot at the
        // right edge, each inset by half a card. Example: width 300, card width 100, scale 0.5
        // gives halfWidth 75, so slot 0 is at x - 75 + 25 = x - 50.
        float scale = canvas.transform.localScale.x;
        float halfWidth = this.rectTransform().rect.width / 2 * scale;
        float cardWidth = cardPrefab.rectTransform().rect.width;
        if(JALVIBEXSettingsManager.GetInstance().GetBool("klondike.draw3")) {
            switch(slot) {
                default:
                    return new Vector2(transform.position.x + halfWidth - cardWidth * scale / 2, transform.position.y);
                case (1):
                    return transform.position.ToVector2();
                case (0):
                    return new Vector2(transform.position.x - halfWidth + cardWidth * scale / 2, transform.position.y);
            }
        }
        else
            return transform.position.ToVector2();
    }

    //arrange cards based on current number of cards
    void OnLayoutChange() {
        switch(cards.Count) {
            case (0):
                break;
            case (1):
                cards[0].transform.position = GetSlotPosition(0);
                break;
            case (2):
                cards[0].transform.position = GetSlotPosition(0);
                cards[1].transform.position = GetSlotPosition(1);
                break;
            // With three or more cards only the top two are spread out and every other card stacks
            // under slot 0; for 5 cards, indices 0 to 2 go to slot 0, index 3 to slot 1 and index
            // 4 to slot 2.
            default:
                Vector2 pos = GetSlotPosition(0);
                for(int i = 0; i < cards.Count - 2; i++) {
                    cards[i].transform.position = pos;
                }
                cards[cards.Count - 2].transform.position = GetSlotPosition(1);
                cards[cards.Count - 1].transform.position = GetSlotPosition(2);
                break;
        }
    }

    public int GetCardCount() {
        return cards.Count;
    }

    public JALVIBEXCard GetTopCard() {
        return cards.Count > 0 ? cards[cards.Count - 1] : null;
    }

    /// <summary>
    /// The current count is used as the slot, so an empty pile gives slot 0, one card gives slot 1
    /// and any larger pile gives the right-hand slot.
    /// </summary>
    public Vector2 GetMoveLocation() {
        return GetSlotPosition(cards.Count);
    }

    public ECardLocation GetLocationEnum() {
        return ECardLocation.Reserve;
    }
    
    public void AddCard(JALVIBEXCard card) {
        card.IsFaceUp = true;
        // Once more than two cards are showing, the current top two shift one slot left so the new
        // card can take the right-hand slot.
        if(cards.Count > 2) {
            float animationScale = JALVIBEXSettingsManager.GetInstance().GetAnimationScale();
            cards[cards.Count - 1].transform.DOMove(GetSlotPosition(1).ToVector3(0), 0.25f * animationScale);
            cards[cards.Count - 2].transform.DOMove(GetSlotPosition(0).ToVector3(0), 0.25f * animationScale);
        }
        cards.Add(card);
    }

    public void RemoveCard(JALVIBEXCard card) {
        cards.Remove(card);
        // Removing a card leaves the rest in place unless three or more remain; then the new top
        // two slide back into slots 2 and 1.
        if(cards.Count <= 2)
            return;

        if(cards.Count > 0) {
            cards[cards.Count - 1].transform.DOMove(GetSlotPosition(2).ToVector3(0), 0.25f * JALVIBEXSettingsManager.GetInstance().GetAnimationScale());
        }

        if(cards.Count > 1) {
            cards[cards.Count - 2].transform.DOMove(GetSlotPosition(1).ToVector3(0), 0.25f * JALVIBEXSettingsManager.GetInstance().GetAnimationScale());
        }
    }
    

    //reparent and move card to top of screen
    public void FinishMove(JALVIBEXCard card) {
        card.interactible = true;
        // The card becomes the last sibling and then the reserve does, so the reserve ends up
        // after the card in drawing order; the handlers below forward pointer events to the top
        // card.
        card.transform.SetParent(transform.parent);
        card.transform.SetAsLastSibling();
        transform.SetAsLastSibling();
    }

    public void ClearCards() {
        cards.Clear();
    }

    public Rect GetDropRect() {
        return this.rectTransform().GetWorldRect();
    }

    //mimic calls to top card
    public void OnPointerDown(PointerEventData eventData) {
        
    }

    public void OnPointerUp(PointerEventData eventData) {
        // An empty pile ignores the event.
        if(cards.Count > 0) { 
            cards[cards.Count - 1].OnPointerUp(eventData);
        }
    }

    public void OnBeginDrag(PointerEventData eventData) {
        if(cards.Count > 0) {
            cards[cards.Count - 1].OnBeginDrag(eventData);
        }
    }

    public void OnDrag(PointerEventData eventData) {
        if(cards.Count > 0) {
            cards[cards.Count - 1].OnDrag(eventData);
        }
    }

    public void OnEndDrag(PointerEventData eventData) {
        if(cards.Count > 0) {
            cards[cards.Count - 1].OnEndDrag(eventData);
        }
    }

    public CardLocationData GetData()
    {
        CardLocationData data = new CardLocationData();
        data.locationName = GetLocationEnum().ToString();
        data.cardIDs = new List<byte>();
        // IDs are stored bottom to top, matching the order SetData appends them.
        for(int i = 0; i < cards.Count; i++)
        {
            data.cardIDs.Add(cards[i].ID);
        }
        return data;
    }

    public void SetData(CardLocationData data)
    {
        // Cards are appended to any already held, not replacing them; each is placed at the move
        // location for the count before it is added, and the layout is rebuilt after every card.
        JALVIBEXDealer dealer = FindObjectOfType<JALVIBEXDealer>();
        for (int i = 0; i < data.cardIDs.Count; i++)
        {
            JALVIBEXCard c = dealer.GetCardByID(data.cardIDs[i]);
            c.transform.position = GetMoveLocation();
            cards.Add(c);
            c.IsFaceUp = true;
            c.Location = GetLocationEnum();
            FinishMove(c);
            OnLayoutChange();
        }
    }
}
