/*
 * Fills a game-over screen with the run's results each time it is enabled, reading from
 * PlayerStats.Instance.GameOver after asking PlayerStats to update its data. Lost cards are
 * rebuilt as prefab instances chosen by card rarity. Its buttons either load a level through a
 * LevelLoader or swap this panel for the deck manager panel.
 */
using InterTheDungeon;
using UnityEngine;
using UnityEngine.UI;
using TMPro;


public class GameOverPanel : SingletonBehaviourUI<GameOverPanel>
{
    #region Serialize Fields
    [SerializeField]
    private Transform loseCardsContent;
    [SerializeField]
    private TMP_Text roomsCompletedText;
    [SerializeField]
    private TMP_Text cardsLostAmountText;
    [SerializeField]
    private TMP_Text cardsLostText;
    [SerializeField]
    private TMP_Text crystalsSpentText;
    [SerializeField]
    private TMP_Text crystalsEarnedText;
    [SerializeField]
    private TMP_Text expEarnedText;
    [SerializeField]
    private TMP_Text averageDiceRollText;
    [SerializeField]
    private Image killedByImage;
    public CardRarityMap cardRarityMap;
    [SerializeField]
    private LevelLoader leaveLevelLoader;
    #endregion
    #region Unity Functions
    protected override void Awake()
    {
        base.Awake();
    }
    #endregion
    #region MonoBehaviour Function
    private void OnEnable()
    {
        // Runs before UpdateUi so the screen is filled only after PlayerStats has updated its
        // data.
        PlayerStats.Instance.UpdateData();
        UpdateUi();
    }
    public void Leave()
    {
        SFXManager.Singleton.PlayButtonClickSFX();
        leaveLevelLoader.Load();
    }
    public void ClickDeckBuilder()
    {
        SFXManager.Singleton.PlayButtonClickSFX();

        // Both branches currently show the deck manager and hide this panel.
        if (MainMenuManager._instance.StartedFromEnterDungeon)
        {
            EnterDungeonFlow();
        }
        else
        {
            GoQuestingFlow();
        }
    }
    #endregion
    #region DeckBuilder Function
    private void EnterDungeonFlow()
    {
        DeckManagerPanel.Show();
        GameOverPanel.Hide();
    }

    public void GoQuestingFlow()
    {
        DeckManagerPanel.Show();
        GameOverPanel.Hide();
    }
    #endregion
    #region HelperFunctions
    private void UpdateLoseCardsUi()
    {
        // Old entries are cleared first so reopening the panel does not stack a second copy of the
        // list.
        ClearLoseCardsUi();

        foreach (var card in PlayerStats.Instance.GameOver.LostCards)
        {
            // The prefab comes from the card's rarity and must carry a DeckBuilderCardUi, since
            // its UpdateUi is called on it next.
            var cardUi = Instantiate(cardRarityMap.Map[card.card.rarity], loseCardsContent.position, loseCardsContent.rotation, loseCardsContent).GetComponent<DeckBuilderCardUi>();
            cardUi.UpdateUi(card);
        }
    }

    private void ClearLoseCardsUi()
    {
        // Unity defers Destroy to the end of the frame, so childCount stays fixed during this loop
        // and every existing child is visited.
        for (var i = 0; i < loseCardsContent.childCount; i++)
        {
            Destroy(loseCardsContent.GetChild(i).gameObject);
        }
    }

    private void UpdateUi()
    {
        // Each stat field is optional; unassigned fields are skipped and the rest still fill in.
        if (roomsCompletedText != null)
        {
            roomsCompletedText.text = PlayerStats.Instance.GameOver.RoomsCompleted.ToString();
        }

        if (cardsLostAmountText != null)
        {
            cardsLostAmountText.text = PlayerStats.Instance.GameOver.CardsLostAmount.ToString();
        }

        if (cardsLostText != null)
        {
            // Adds a label to the count, so a count of 3 shows as "3 Total Items".
            cardsLostText.text = PlayerStats.Instance.GameOver.CardsLostAmount.ToString() + " Total Items";
        }

        if (crystalsEarnedText != null)
        {
            crystalsEarnedText.text = PlayerStats.Instance.GameOver.CrystalEarned.ToString();
        }

        if (crystalsSpentText != null)
        {
            crystalsSpentText.text = PlayerStats.Instance.GameOver.CrystalSpent.ToString();
        }

        if (expEarnedText != null)
        {
            expEarnedText.text = PlayerStats.Instance.GameOver.ExpEarned.ToString();
        }

        if (averageDiceRollText != null)
        {
            averageDiceRollText.text = PlayerStats.Instance.GameOver.AverageDiceRoll.ToString();
        }

        if (killedByImage != null)
        {
            killedByImage.sprite = PlayerStats.Instance.GameOver.KilledBy;
        }

        // The lost-card list is rebuilt last, after all the stat fields.
        UpdateLoseCardsUi();
    }
    #endregion
}
