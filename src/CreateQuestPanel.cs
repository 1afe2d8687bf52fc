/*
 * Quest creation panel where every button plays the click sound, and submitting or leaving returns
 * to the main menu by showing it and hiding this panel.
 */
using UnityEngine;

public class CreateQuestPanel : SingletonBehaviourUI<CreateQuestPanel>
{
  
    public void CreateMonsterQuestComfirm()
    {
        SFXManager.Singleton.PlayButtonClickSFX();
      
    }

    public void ToMainMenu()
    {
        SFXManager.Singleton.PlayButtonClickSFX();
        SingletonBehaviourUI<MainMenuPanel>.Show();
        SingletonBehaviourUI<CreateQuestPanel>.Hide();
    }

    public void ResetQuest()
    {
        SFXManager.Singleton.PlayButtonClickSFX();
     
      
    }

    public void Submit()
    {
       
        // The click sound plays inside `ToMainMenu`.
        ToMainMenu();
    }




}
