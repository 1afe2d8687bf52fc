/*
 * Shows a ranked list of player stats fetched from the player stats endpoint, with one prefab row
 * per player. Enabling the panel refreshes PlayerStats and calls UpdateLeaderboard. That method
 * clears the old rows and starts a coroutine that sends the request. The response handler builds
 * the rows in order and fetches a killer image where one exists. The isUpdating flag turns away a
 * second refresh while one is marked in progress.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Networking;
using System.Collections.Generic;

public class LeaderboardPanel : SingletonBehaviourUI<LeaderboardPanel>
{
    [SerializeField] private Transform leaderboardContent;
    [SerializeField] private GameObject leaderboardElementPrefab;
    [SerializeField, Min(1)] public int elementsPerFrame = 10;
    private bool isUpdating = false;

    private void OnEnable()
    {
        Singleton<PlayerStats>.Instance.UpdateData();
        UpdateLeaderboard();
    }

    public void ToMainMenu()
    {
        SFXManager.Singleton.PlayButtonClickSFX();
        MainMenuPanel.Show();
        LeaderboardPanel.Hide();
    }

    public void UpdateLeaderboard()
    {
        if (isUpdating)
        {
            return;
        }
        else
        {
            ClearLeaderboardContent();
            StartCoroutine(UpdateLeaderboardContentRoutine(Singleton<PlayerStats>.Instance.Leaderboard));
        }
    }
    public void ClearLeaderboardContent()
    {
        for (int i = 0; i < leaderboardContent.childCount; i++)
        {
            Destroy(leaderboardContent.GetChild(i).gameObject);
        }
    }

    private IEnumerator UpdateLeaderboardContentRoutine(List<LeaderboardData> playersLeaderboardData)
    {
        isUpdating = true;

        fetchLeaders();

        yield return null;

        isUpdating = false;
    }

    private void fetchLeaders()
    {
        isUpdating = true;

        // The query asks the server to include each stat's player, its killedBy and that entry's
        // image, sorted by contiguousRooms descending, so list order is rank order.
        WebRequest request = new WebRequest(this,
                $"populate[0]=player&populate[1]=killedBy&populate[2]=killedBy.image&sort=contiguousRooms%3Adesc",
            GameConfig.getPlayerStatsEndpoint(), RequestMethod.GET, EncodeMethod.JSON, response =>
            {
                print(response);
                SanitizeAPIResponse sanitizer = new SanitizeAPIResponse();
                List<PlayerStat> listOfPlayerStats = PlayerStat.fromJSONPlural(sanitizer.sanitizePlural(response));

                Color leaderboardBackgroundColor = Color.white;
                int elementCount = 0;
                for (int i = 0; i < listOfPlayerStats.Count; i++)
                {
                    GameObject go = Instantiate(leaderboardElementPrefab, leaderboardContent);
                    go.SetActive(true);

                    PlayerStat playerStat = listOfPlayerStats[i];

                    LeaderboardData lbd = new LeaderboardData();
                    lbd.cardsAmount = (int)playerStat.cardsEarned;
                    lbd.numberOfRoomsCompleted = (int)playerStat.contiguousRooms;
                    // Rank follows list position: the third stat received gets rank 3.
                    lbd.rank = i + 1;
                    lbd.playerName = playerStat.player.preferredUsername;

                    // Each row takes its own copy of the colour, because the image callback may
                    // run after the loop has flipped leaderboardBackgroundColor for later rows.
                    Color elementBackgroundColor = leaderboardBackgroundColor;
                    if (playerStat.killedBy != null && playerStat.killedBy.image != null)
                    {
                        // Rows with a killer image are initialized only when the image arrives;
                        // until then the instantiated row stays uninitialized.
                        Singleton<PlayerStats>.Instance.fetchKilledByImage(playerStat.killedBy, (sprite) =>
                        {
                            lbd.killedBySprite = sprite;

                            go.GetComponent<LeaderboardElement>().Initialize(lbd, elementBackgroundColor);
                        });
                    }
                    else
                    {
                        go.GetComponent<LeaderboardElement>().Initialize(lbd, elementBackgroundColor);
                    }
                    if (elementCount < elementsPerFrame)
                    {
                        elementCount++;
                    }
                    else
                    {
                        elementCount = 0;
                    }
                    // Row backgrounds alternate starting with white: rows 1, 3 and 5 are white,
                    // and rows 2 and 4 are clear.
                    if (leaderboardBackgroundColor == Color.white)
                    {
                        leaderboardBackgroundColor = Color.clear;
                    }
                    else
                    {
                        leaderboardBackgroundColor = Color.white;
                    }
                }
                // The flag is also cleared here, once the response has been handled.
                isUpdating = false;
            }, (error, result) =>
            {
                // On error only a log line is printed, and rows cleared before the request stay
                // cleared.
                print(error + ": " + result);
            });
        return;
    }
}
