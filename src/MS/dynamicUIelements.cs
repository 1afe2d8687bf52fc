/*
 * Shows one character's stats on a UI card and reports selection and confirmation through static
 * events. Every card shares these events, and the sender identifies the card that raised them. The
 * login panel listens for a completed login and then switches to the main menu. It also switches
 * straight away when a saved subject key exists. Opening the menu always plays a click, shows the
 * main menu panel and hides the login panel.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using VerticalShooter;
using Sirenix.OdinInspector;
using DG.Tweening;

namespace MS {
[HelpURL("")]
public class CharacterUiElement : MonoBehaviour{
        public TMP_Text characterName;
        public Image characterSprite;
        public TMP_Text gamesCompleted;
        public TMP_Text roomsCompleted;
        public TMP_Text gamesWon;
        public TMP_Text gamesLost;
        public TMP_Text cardsCollected;
        public TMP_Text cardsLost;
        public TMP_Text relicsFound;
        public TMP_Text cosmeticFound;
        public TMP_Text worldsUnlocked;
        public TMP_Text characterLvl;
        [TextArea]
        public string levelPrefix = "Lvl. \n";
        /// <summary>
        /// One args object per card is reused for every raise, so a handler that keeps a reference
        /// will see its fields overwritten by the next selection.
        /// </summary>
        CharacterUiElementEventArgs characterUiElementEventArgs = new CharacterUiElementEventArgs();
        OnCharacterSelectionConfirmedEventArgs onCharacterSelectionConfirmedEventArgs = new OnCharacterSelectionConfirmedEventArgs();

        /// <summary>
        /// Static, so a subscriber hears selections from every card instance and must unsubscribe
        /// itself. Instances do not manage this.
        /// </summary>
        public static event EventHandler<CharacterUiElementEventArgs> OnCharacterSelected;
        public static event EventHandler<OnCharacterSelectionConfirmedEventArgs> OnCharacterSelectionConfirmed;

        /// <summary>
        /// Set only by Initialize, so selecting or confirming before Initialize sends null
        /// character data.
        /// </summary>
        public CharacterData CharacterData { get; private set; }

        /// <summary>
        /// Plays the click sound before raising the event. The event is raised even with no
        /// subscribers, using the null-conditional invoke.
        /// </summary>
        public void SelectCharacter(bool showCharacterDetails = true){
            
            SFXManager.Singleton.PlayButtonClickSFX();
            characterUiElementEventArgs.selectedCharacterData = CharacterData;
            characterUiElementEventArgs.showCharacterDetails = showCharacterDetails;
            OnCharacterSelected?.Invoke(this, characterUiElementEventArgs);
            
        }
        /// <summary>
        /// Calling gameObject on a GameObject returns the object itself, so this hides the passed
        /// panel. LevelUpChracter below shows it the same way.
        /// </summary>
        public void CloseTreePanelClick(GameObject obj){
            obj.gameObject.SetActive(false);
            SFXManager.Singleton.PlayButtonClickSFX();
        }
        public void LevelUpChracter(GameObject obj){
            obj.gameObject.SetActive(true);
            SFXManager.Singleton.PlayButtonClickSFX();
        }
        public void ConfirmSelectedCharacter(){
            SFXManager.Singleton.PlayButtonClickSFX();
            onCharacterSelectionConfirmedEventArgs.character = CharacterData;
            OnCharacterSelectionConfirmed?.Invoke(this, onCharacterSelectionConfirmedEventArgs);
        }
        /// <summary>
        /// Each label is optional, and unassigned labels are skipped. The counts are written with
        /// ToString, so no formatting or grouping is applied.
        /// </summary>
        public void Initialize(CharacterData characterData){
            CharacterData = characterData;
            if(characterName != null) characterName.text = characterData.characterName;
            if(characterSprite != null) characterSprite.sprite = characterData.characterSprite;
            if(gamesCompleted != null) gamesCompleted.text = characterData.gamesCompleted.ToString();
            if(roomsCompleted != null) roomsCompleted.text = characterData.roomsCompleted.ToString();
            if(gamesWon != null) gamesWon.text = characterData.gamesWon.ToString();
            if(gamesLost != null) gamesLost.text = characterData.gamesLost.ToString();
            if(cardsCollected != null) cardsCollected.text = characterData.cardsCollected.ToString();
            if(cardsLost != null) cardsLost.text = characterData.cardsLost.ToString();
            if(relicsFound != null) relicsFound.text = characterData.relicsFound.ToString();
            if(cosmeticFound != null) cosmeticFound.text = characterData.cosmeticFound.ToString();
            if(worldsUnlocked != null) worldsUnlocked.text = characterData.worldsUnlocked.ToString();
            // The prefix goes in front of the level number. With the default prefix and level 3,
            // the label reads "Lvl. ", then a line break, then "3".
            if(characterLvl != null) characterLvl.text = levelPrefix + characterData.characterLevel.ToString();

        }

        public class CharacterUiElementEventArgs : EventArgs{
            public CharacterData selectedCharacterData;
            public bool showCharacterDetails;
        }
        public class OnCharacterSelectionConfirmedEventArgs : EventArgs{
            public CharacterData character;
        }
    }
}


namespace MS {
[HelpURL("")]
public class LoginPanel : SingletonBehaviourUI<LoginPanel> {
  /// <summary>
  /// Created on the first Login and reused on later calls.
  /// </summary>
  KeycloakOIDC oauth;
  /// <summary>
  /// Subscribing here and unsubscribing in OnDisable means a hidden, disabled panel no longer
  /// reacts to logins.
  /// </summary>
  private void OnEnable(){
    PlayerStats.OnLoginCompleted += PlayerStats_OnLoginCompleted;
  }
  private void PlayerStats_OnLoginCompleted(object sender, PlayerStats.OnLoginCompletedEventArgs e) {
    GoToMainMenu();
  }
  private void OnDisable(){
    PlayerStats.OnLoginCompleted -= PlayerStats_OnLoginCompleted;
  }
  // Start is called before the first frame update
  void Start() {
    // A stored "subject" key stands for an earlier login. The profile fetch is started, and the
    // menu opens right after that call returns, without waiting for a login event.
    if(PlayerPrefs.HasKey("subject")){
      MainMenuManager._instance.fetchUserProfileBySubject(null, KeycloakOIDC.initializePlayer);
      GoToMainMenu();
    }
  }

  /// <summary>
  /// Each call runs Start again on the same oauth instance, and the login sound plays after it is
  /// started.
  /// </summary>
  public void Login() {
    if(oauth == null){
      oauth = new KeycloakOIDC();
    }

    oauth.Start();
    SFXManager.Singleton.PlayLogInSFX();
  }
  void GoToMainMenu() {
    SFXManager.Singleton.PlayButtonClickSFX();
    MainMenuPanel.Show();
    Hide();
  }
}
}
