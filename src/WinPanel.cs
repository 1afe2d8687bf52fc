/*
 * Shows the end-of-run summary. On each enable it asks PlayerStats to update its data, writes
 * every assigned stat field from PlayerStats.Instance.GameOver, and rebuilds the list of obtained
 * cards from prefabs chosen by rarity. The buttons either open the deck manager panel or reload
 * through levelLoader.
 */
using InterTheDungeon;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WinPanel : SingletonBehaviourUI<WinPanel>
{
    [SerializeField] Transform obtainedCardsContent;

    [SerializeField] TMP_Text roomsCompletedText;
    [SerializeField] TMP_Text cardsEarnedText;
    [SerializeField] TMP_Text cardsObtainedText;
    [SerializeField] TMP_Text crystalsSpentText;
    [SerializeField] TMP_Text crystalsEarnedText;
    [SerializeField] TMP_Text expEarnedText;
    [SerializeField] TMP_Text averageDiceRollText;
    [SerializeField] Image killedByImage;

    /// <summary>
    /// Looked up by each obtained card's rarity to pick the prefab to spawn.
    /// </summary>
    public CardRarityMap cardRarityMap;
    [SerializeField] private LevelLoader levelLoader;

    private void OnEnable()
    {
        // UpdateData runs first, so UpdateUi reads the current GameOver values.
        PlayerStats.Instance.UpdateData();
        UpdateUi();
    }

    public void ClickDeckBuilder()
    {
        SFXManager.Singleton.PlayButtonClickSFX();
        // Both branches show the deck manager panel and hide this panel.
        if (MainMenuManager._instance.StartedFromEnterDungeon)
        {
            EnterDungeonFlow();
        }
        else
        {
            GoQuestingFlow();
        }
    }

    void EnterDungeonFlow()
    {
        DeckManagerPanel.Show();
        WinPanel.Hide();
    }

    public void GoQuestingFlow()
    {
        DeckManagerPanel.Show();
        WinPanel.Hide();
    }

    public void ToMainMenu()
    {
        SFXManager.Singleton.PlayButtonClickSFX();
        // Retry calls the same Load, but without the click sound.
        levelLoader.Load();
    }

    public void Retry()
    {
        levelLoader.Load();
    }
    
    void UpdateObtainedCardsUi()
    {
        ClearObtainedCardsUi();
        foreach (var item in PlayerStats.Instance.GameOver.ObtainedCards)
        {
            // Each card is spawned at the content's position and rotation as its child.
            var card = Instantiate(cardRarityMap.Map[item.card.rarity], obtainedCardsContent.position,
                obtainedCardsContent.rotation, obtainedCardsContent);

            card.GetComponent<DeckBuilderCardUi>().UpdateUi(item, 0);
        }
    }

    void ClearObtainedCardsUi()
    {
        // Destroy is deferred to the end of the frame, so childCount and the child indices stay
        // fixed while this loop counts up.
        for (int i = 0; i < obtainedCardsContent.childCount; i++)
        {
            Destroy(obtainedCardsContent.GetChild(i).gameObject);
        }
    }

    void UpdateUi()
    {
        // Each output is optional: unassigned fields are skipped, so a layout can show only some
        // of the stats.
        if (roomsCompletedText != null)
        {
            roomsCompletedText.text = PlayerStats.Instance.GameOver.RoomsCompleted.ToString();
        }

        if (cardsEarnedText != null)
        {
            cardsEarnedText.text = PlayerStats.Instance.GameOver.CardsEarnedAmount.ToString();
        }

        if (cardsObtainedText != null)
        {
            cardsObtainedText.text = PlayerStats.Instance.GameOver.ObtainedCards.Count.ToString() +
                                     " Total Items";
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

        // Runs even when no text field is assigned.
        UpdateObtainedCardsUi();
    }
}
