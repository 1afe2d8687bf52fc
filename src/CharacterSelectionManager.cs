using System;
using UnityEngine;
using UnityEngine.Networking;
using MS;

// CharacterSelectionManager used to manage the selected character and axies from open graph 
public class CharacterSelectionManager : Singleton<CharacterSelectionManager>
{
    //Variable to maintain the information about a seleceted Deck from a list of user decks
    public Deck selectedDeck;
    //Variable to Maintain the Character that user chosen to play game
    public CharacterData SelectedCharacter { get; set; }
    //Variable to store web requests
    WebRequest axiesRequest;

    /// <summary>
    /// Method that is used to intiliaze a singleton
    /// </summary>
    [RuntimeInitializeOnLoadMethod]
    public static void OnInitializeOnLoad()
    {
        Debug.Log("Creating " + Instance + "...");
    }

    /// <summary>
    /// Save the singleton instance and don't destroy it throughout the game for sharing information between mutliple canvas
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        // Kept alive across scene loads so the selection survives changing canvases.
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Declare event listners to use the required data that is provided by the canvas
    /// </summary>
    private void OnEnable()
    {
        CharacterUiElement.OnCharacterSelected += CharacterUiElement_OnCharacterSelected;
        CharacterUiElement.OnCharacterSelectionConfirmed += CharacterUiElement_OnCharacterSelectionConfirmed;
    }

    /// <summary>
    /// Confirmation and plain selection both overwrite SelectedCharacter, so the last event
    /// received wins.
    /// </summary>
    private void CharacterUiElement_OnCharacterSelectionConfirmed(object sender, CharacterUiElement.OnCharacterSelectionConfirmedEventArgs e)
    {
        this.SelectedCharacter = e.character;
    }

    private void CharacterUiElement_OnCharacterSelected(object sender, CharacterUiElement.CharacterUiElementEventArgs e)
    {
        this.SelectedCharacter = e.selectedCharacterData;
    }

    /// <summary>
    /// Remove the event listeners if they are not being used
    /// </summary>
    private void OnDisable()
    {
        CharacterUiElement.OnCharacterSelected -= CharacterUiElement_OnCharacterSelected;
        CharacterUiElement.OnCharacterSelectionConfirmed -= CharacterUiElement_OnCharacterSelectionConfirmed;
    }

    /// <summary>
    /// Method that fetches the ids of owned axies from API response using graphql 
    /// </summary>
    /// <param name="instantiateCharacterSelection"></param>
    public void fetchOwnedAxies(Action<CharacterData> instantiateCharacterSelection)
    {

        // %22 encodes the double quotes around the wallet address inside the query string;
        // GameData.instance and its userProfile must be set before calling.
        axiesRequest = new WebRequest(this, "query={axies(from:0,size:100,sort:IdAsc,owner:%22" + GameData.instance.userProfile.roninWalletAddress + "%22){total,results{id}}}",
            GameConfig.getAxieGraphqlEndPoint(), RequestMethod.GET, EncodeMethod.JSON, (string response) =>
            {
                print(response);
                SanitizeAPIResponse sanitize = new SanitizeAPIResponse();
                AxiesList axies = AxiesList.fromJSON(sanitize.sanitizeSingle(response));
                for (int i = 0; i < axies.axies.results.Count; i++)
                {
                    IDValue axieId = axies.axies.results[i];
                    fetchAxieImage(axieId, instantiateCharacterSelection);
                }
                print(axies);
            }, (string error, UnityWebRequest.Result result) =>
            {
                print(error + ": " + result);
            });
    }

    /// <summary>
    /// Method that fetches axie images for the ownded axies with the help of open graph API response 
    /// </summary>
    /// <param name="axieId"></param>
    /// <param name="instantiateCharacterSelection"></param>
    public void fetchAxieImage(IDValue axieId, Action<CharacterData> instantiateCharacterSelection)
    {
        if (axieId != null)
        {
            new WebRequest(this, (Environment.GetEnvironmentVariable("GAME_IMAGES_URL") ?? "https://assets.axieinfinity.com") + "/axies/" + axieId.id + "/axie/axie-full-transparent.png", (Sprite sprite) =>
            {
                CharacterData characterData = PlayerStats.Instance.addCharacter(axieId, sprite);
                instantiateCharacterSelection?.Invoke(characterData);
            }, (string error, UnityWebRequest.Result result) =>
            {
                print(error + ": " + result);
            });
        }
    }
}
