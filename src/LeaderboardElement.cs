/*
 * Fills one leaderboard row from a LeaderboardData record and a background colour. Sprites are
 * replaced only when the record has them, so otherwise the prefab's sprites remain.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Image = UnityEngine.UI.Image;
using System;
using MS;
using DG.Tweening;

public class LeaderboardElement : MonoBehaviour
{
    [SerializeField]
    private TMP_Text rankText;

    [SerializeField]
    private TMP_Text playerNameText;

    [SerializeField]
    private Image playerCharacterImage;

    [SerializeField]
    private Image killedByImage;

    [SerializeField]
    private TMP_Text cardsText;

    [SerializeField]
    private TMP_Text playtimeText;

    [SerializeField]
    private TMP_Text roomsCompletedText;

    Image _image;
    private Image Image
    {
        get
        {
            if (_image == null)
            {
                _image = GetComponent<Image>();
            }
            return _image;
        }
        set
        {
            _image = value;
        }
    }

    Image _killedByImage;
    /// <summary>
    /// Resolves to this GameObject's own Image, the same one as the Image property, not the
    /// serialized killedByImage. Initialize writes the field directly.
    /// </summary>
    private Image KilledByImage
    {
        get
        {
            if (_killedByImage == null)
            {
                _killedByImage = GetComponent<Image>();
            }
            return _killedByImage;
        }
        set
        {
            _killedByImage = value;
        }
    }

    public void Initialize(LeaderboardData playerLeaderboardData, Color backgroundColor)
    {
        rankText.text = playerLeaderboardData.rank.ToString();
        playerNameText.text = playerLeaderboardData.playerName;
        if(playerLeaderboardData.playerCharacterSprite != null)
        {
            playerCharacterImage.sprite = playerLeaderboardData.playerCharacterSprite;
        }
        

        if(playerLeaderboardData.killedBySprite != null)
        {
            killedByImage.sprite = playerLeaderboardData.killedBySprite;
        }       

        cardsText.text = playerLeaderboardData.cardsAmount.ToString();

        // Playtime is in seconds. For example, 3725 shows "01:02:05". The hh part holds hours
        // within a day, so 90000 seconds shows "01:00:00".
        TimeSpan time = TimeSpan.FromSeconds(playerLeaderboardData.playtime);
        playtimeText.text = time.ToString(@"hh\:mm\:ss");

        roomsCompletedText.text = playerLeaderboardData.numberOfRoomsCompleted.ToString();
        // The colour goes on the row's own Image, which is found lazily on this GameObject.
        Image.color = backgroundColor;
    }
}
