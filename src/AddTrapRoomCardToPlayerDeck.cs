/*
 * On a pointer press over this object, builds a player card from the attached PlayableCard's card
 * and the current player, then appends it to the shared player hand list.
 */
using UnityEngine;
using UnityEngine.EventSystems;


public class AddTrapRoomCardToPlayerDeck : MonoBehaviour, IPointerDownHandler
{
    private PlayableCard _playableCard;
    
    public PlayableCard PlayableCard
    {
        get
        {
            // The PlayableCard is fetched from this GameObject on first read and cached after
            // that.
            if (_playableCard == null)
            {
                _playableCard = GetComponent<PlayableCard>();
            }

            return _playableCard;
        }
        private set => _playableCard = value;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
     PlayerCard playerCard =   PlayerCard.getInstance(PlayableCard._card.card,GameData.instance.getPlayer());
     GameData.instance.playerHandCards.Add(playerCard);
     Debug.Log("Trap room card added to player hand");
    }
}
