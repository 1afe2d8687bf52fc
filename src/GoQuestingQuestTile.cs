/*
 * Shows one quest in the questing list and starts that quest's flow when clicked. Assigning Quest
 * fills the title, likes and downloads, and starts an image download when there is a URL. A click
 * stores the quest id on MainMenuManager and swaps this panel for character selection.
 */
using DG.Tweening;
using MS;
using Sirenix.Serialization;
using Sirenix.Utilities;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[HelpURL("")]

public class GoQuestingQuestTile : MonoBehaviour
{
    [SerializeField]
    private Image image;
    [SerializeField]
    private TMP_Text titleText;
    [SerializeField]
    private TMP_Text likesAmountText;
    [SerializeField]
    private TMP_Text downloadsAmountText;

    Quest _quest;
    public Quest Quest
    {
        get
        {
            return _quest;
        }
        // The setter reads fields of the new value, so assigning null is not handled.
        set
        {
            _quest = value;

            if(_quest.questImage == null || _quest.questImage.url.IsNullOrWhitespace())
            {
                Debug.Log("Quest with id " + Quest.id + " has no image.");
            }
            else
            {
                // The coroutine runs on this tile. The sprite is set only when the download calls
                // back, and its pivot is the bottom-left corner.
                StartCoroutine(UtilityMethods.DownloadImageFromUrlRoutine(_quest.questImage.url, (texture) =>
                {
                    image.sprite = Sprite.Create(texture, new Rect(0.0f, 0.0f, texture.width, texture.height), Vector2.zero);
                }));
            }

            titleText.text = _quest.name;
            likesAmountText.text = _quest.likesAmount.ToString();
            downloadsAmountText.text = _quest.downloadsAmount.ToString();
        }
    }

    public void OnClick()
    {
        if(Quest == null)
        {
            Debug.LogError("This quest tile has no quest");
            return;
        }

        // The id is stored before character selection opens, so that panel can read which quest to
        // start.
        MainMenuManager._instance.questIdToStart = Quest.id;
        CharacterSelectionPanel.Show();
        GoQuestingPanel.Hide();
    }
}
