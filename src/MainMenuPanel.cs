/*
 * Handles the main menu buttons. Each one, except starting a quest, plays the click sound; each
 * then tells MainMenuManager or another panel what to do next and hides the menu. Logout also
 * wipes the stored login and user data before returning to the login panel.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using MS;

public class MainMenuPanel : SingletonBehaviourUI<MainMenuPanel>
{
    public void OnClickEnterDungeon()
    {
        SFXManager.Singleton.PlayButtonClickSFX();
        // Entering the dungeon directly clears any quest id chosen earlier, so no earlier quest id
        // carries into this flow.
        MainMenuManager._instance.StartingFlow = MainMenuManager.StartingFlowType.EnterDungeon;
        MainMenuManager._instance.questIdToStart = string.Empty;

        CharacterSelectionPanel.Show();
        MainMenuPanel.Hide();
    }

    public void OnClickOpenDeckManager()
    {
        SFXManager.Singleton.PlayButtonClickSFX();
        SingletonBehaviourUI<DeckManagerPanel>.Show();
        MainMenuPanel.Hide();
    }
    public void OnClickEnterCharacterSelection()
    {
        SFXManager.Singleton.PlayButtonClickSFX();
        MainMenuManager._instance.EnterCharacterSeletion();
        MainMenuPanel.Hide();
    }

    public void OnClickStartQuest()
    {
        MainMenuManager._instance.StartQuest();
        MainMenuPanel.Hide();
    }

    public void OnClickStartWithQuestRoom()
    {
        SFXManager.Singleton.PlayButtonClickSFX();
        MainMenuManager._instance.StartQuestWithQuestRoom();
        MainMenuPanel.Hide();
    }

    public void OnClickEnterLeaderboard()
    {
        SFXManager.Singleton.PlayButtonClickSFX();
        MainMenuManager._instance.ShowLeaderboard();
        MainMenuPanel.Hide();
    }

    public void OnClickGoQuesting()
    {
        SFXManager.Singleton.PlayButtonClickSFX();
        // Unlike Enter Dungeon, this path leaves questIdToStart as it was.
        MainMenuManager._instance.StartingFlow = MainMenuManager.StartingFlowType.GoQuesting;

        GoQuestingPanel.Show();
        MainMenuPanel.Hide();
    }

    public void OnClickCreateQuest()
    {
        SFXManager.Singleton.PlayButtonClickSFX();

        CreateQuestPanel.Show();
        MainMenuPanel.Hide();
    }

    public void Logout()
    {
        SFXManager.Singleton.PlayButtonClickSFX();
        // Deleting the stored subject and clearing the profile and the player-loaded flag leave no
        // logged-in player for the next login to reuse.
        PlayerPrefs.DeleteKey("subject");
        GameData.instance.userProfile = null;
        GameData.instance.loadingStatus.isPlayerLoadingComplete = false;
        LoginPanel.Show();
        MainMenuPanel.Hide();
    }
}
