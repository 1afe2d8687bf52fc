using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One loot choice after a room, shown either as a card or as a crystal or token amount.
/// </summary>
public class LootSelectionUi : MonoBehaviour
{
    [SerializeField] private Image iconImage;
    [SerializeField] private Text amountText;
    [SerializeField] private InterTheDungeon.CardRarityMap cardRarityMap;
    [SerializeField] private Transform cardPoint;
    [SerializeField] private Button claimLootButton;
    
    public Card Card { get; private set; }
    public Crystal Crystal { get; private set; }
    public Token Token { get; private set; }
    public LootType LootType { get; private set; }
    public GameObject CardObject { get; private set; }

    public void Initialize(Card card, Crystal crystal, Token token, LootType lootType, RoomType roomType)
    {
        Card = card;
        Crystal = crystal;
        Token = token;
        LootType = lootType;
        // A slot filled again drops the card it showed, unless that card was claimed.
        if (CardObject != null && CardObject.transform.parent == cardPoint)
            Destroy(CardObject);

        iconImage.gameObject.SetActive(lootType != LootType.none);
        amountText.gameObject.SetActive(lootType != LootType.none);
        // The claim button only works when some loot object was given.
        claimLootButton.interactable = card != null || crystal != null || token != null;

        switch (LootType)
        {
            case LootType.card:
            case LootType.none:
                // A card is shown for card loot, so card must not be null here and its rarity
                // must have an entry in the map, or this throws.
                CardObject = Instantiate(cardRarityMap.Map[Card.rarity], cardPoint.position, cardPoint.rotation, cardPoint);
                PlayerCard playerCard = PlayerCard.getInstance(card, GameData.instance.getPlayer());
                var playableCard = CardObject.GetComponent<PlayableCard>();
                playableCard.Prepare(playerCard, true, roomType, false, false, false, false);
                break;
            // The crystal and token cases need the matching object to be non-null.
            case LootType.crystal:
                amountText.text = crystal.amount.ToString();
                break;
            case LootType.token:
                amountText.text = token.amount.ToString();
                break;
        }
    }
}
