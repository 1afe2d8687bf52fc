/*
 * Builds the leaderboard and create-quest panels through Prefabs.Panel. The leaderboard row is
 * registered as its own prefab first, so the panel can hold it as leaderboardElementPrefab.
 * Neither panel's title goes into a field.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>The leaderboard panel with its row prefab; the create quest panel.</summary>
public static class MenuPrefabs
{
    public static void Register()
    {
        LeaderboardPanel();
        CreateQuestPanel();
    }

    /// <summary>A title, the rows' content and the way back; each row shows rank, name, character, killer, cards, playtime and rooms.</summary>
    static void LeaderboardPanel()
    {
        LeaderboardElement row = Ui.Prefab("Prefabs/UI/Items/LeaderboardElement").AddComponent<LeaderboardElement>();
        row.gameObject.AddComponent<Image>().sprite = Ui.BlankSprite;
        row.gameObject.AddComponent<HorizontalLayoutGroup>();
        Ui.Set(row, "rankText", Ui.Tmp(row, "Rank"));
        Ui.Set(row, "playerNameText", Ui.Tmp(row, "PlayerName"));
        Ui.Set(row, "playerCharacterImage", Ui.Image(row, "Character"));
        Ui.Set(row, "killedByImage", Ui.Image(row, "KilledBy"));
        Ui.Set(row, "cardsText", Ui.Tmp(row, "Cards"));
        Ui.Set(row, "playtimeText", Ui.Tmp(row, "Playtime"));
        Ui.Set(row, "roomsCompletedText", Ui.Tmp(row, "Rooms"));

        LeaderboardPanel panel = Prefabs.Panel<LeaderboardPanel>();
        Ui.Tmp(panel, "Title", "Leaderboard");
        Ui.Set(panel, "leaderboardContent", Ui.Child(panel, "Content", typeof(VerticalLayoutGroup)).transform);
        Ui.Set(panel, "leaderboardElementPrefab", row.gameObject);
        Ui.Handlers(panel, panel, "ToMainMenu");
    }

    static void CreateQuestPanel()
    {
        CreateQuestPanel panel = Prefabs.Panel<CreateQuestPanel>();
        Ui.Tmp(panel, "Title", "Create Quest");
        // Each name becomes a button bound to the panel method of that name. The label comes from
        // Words, so CreateMonsterQuestComfirm reads Create Monster Quest Comfirm.
        Ui.Handlers(panel, panel, "CreateMonsterQuestComfirm", "ResetQuest", "Submit", "ToMainMenu");
    }
}
