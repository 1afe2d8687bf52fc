/*
 * Fills a quest screen with one tile per quest in two scrolling lists, popular and recommended,
 * using the quests held in GameData. Start calls FetchAndUpdateUi. If quests are already loaded,
 * it builds the tiles at once; otherwise it asks MainMenuManager to fetch them and builds on
 * success. Its buttons send the player back to the main menu or on to character selection.
 */
using System.Collections.Generic;
using UnityEngine;

public class GoQuestingPanel : SingletonBehaviourUI<GoQuestingPanel>
{
    [SerializeField]
    private GameObject goQuestingTileTemplate;
    [SerializeField]
    private Transform popularContent;
    [SerializeField]
    private Transform recommendedForYouContent;

    private void Start()
    {
        FetchAndUpdateUi();
    }

    public void FetchAndUpdateUi()
    {
        // Either flag counts as loaded, so a finished load is not fetched again even when it did
        // not succeed, and whatever quests GameData holds are shown.
        if (GameData.instance.loadingStatus.isQuestsLoadingComplete || GameData.instance.loadingStatus.isQuestsLoadedSuccessfully)
        {
            UpdateUi();
        }
        else
        {
            // fail is null, so on a failed fetch the panel keeps whatever tiles it showed
            // before.
            MainMenuManager._instance.fetchQuests(
                success: () =>
                {
                    UpdateUi();
                }, 
                fail: null
            );
        }
    }

    private void UpdateUi()
    {
        // Old tiles are removed first, so calling this a second time does not stack duplicate
        // tiles.
        ClearUi();
        foreach (var quest in GameData.instance.quests)
        {
            GameObject go = Instantiate(goQuestingTileTemplate.gameObject, popularContent);
            go.GetComponent<GoQuestingQuestTile>().Quest = quest;
        }

        // GetRecommendedQuests returns the same list as popular, so each quest gets a tile in both
        // lists.
        var recommendedQuests = GetRecommendedQuests();
        foreach (var quest in recommendedQuests)
        {
            GameObject go = Instantiate(goQuestingTileTemplate.gameObject, recommendedForYouContent);
            go.GetComponent<GoQuestingQuestTile>().Quest = quest;
        }
    }

    public void ToMainMenu()
    {
        SFXManager.Singleton.PlayButtonClickSFX();
        MainMenuPanel.Show();
        GoQuestingPanel.Hide();
    }

    public void Submit() {
        ToMainMenu();
    }

    public void OnClickGoQuesting()
    {
        CharacterSelectionPanel.Show();
        GoQuestingPanel.Hide();
    }

    private List<Quest> GetRecommendedQuests()
    {
        return GameData.instance.quests;
    }

    private void ClearUi()
    {
        for (int i = 0; i < popularContent.childCount; i++)
        {
            Destroy(popularContent.GetChild(i).gameObject);
        }
        for (int i = 0; i < recommendedForYouContent.childCount; i++)
        {
            Destroy(recommendedForYouContent.GetChild(i).gameObject);
        }       
    }
}
