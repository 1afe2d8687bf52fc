/*
 * Builds the absolute URLs that the game's network calls use. Three base addresses are each read
 * once from an environment variable when the class is first used, with a fixed fallback when the
 * variable is unset: the game API root, a GraphQL endpoint and an auth realm. Each getter either
 * returns one of these bases or appends a fixed path, and sometimes a caller-supplied id, to the
 * API root. The class holds no other state, so its results do not change after the statics
 * initialize.
 */
using UnityEngine;

public class GameConfig
{
    /// <summary>
    /// GAME_API_URL is read during static initialization, so changing the variable after the class
    /// is first touched has no effect on any URL built here.
    /// </summary>
    private static string parentURL  = System.Environment.GetEnvironmentVariable("GAME_API_URL") ?? "https://api.game-backend.example/api";
    private static string deckEndpoint = "/decks";
    private static string userProfileEndpoint = "/user-profiles";
    /// <summary>
    /// This ends in an equality filter, so getPlayerByIDEndPoint appends the id as the filter
    /// value; for example, id "42" gives parentURL + "/players?filters[subject][$eq]=42".
    /// </summary>
    private static string playerByIdEndPoint = "/players?filters[subject][$eq]=";
    private static string playersEndPoint = "/players";
    private static string roomEndPoint = "/quest-events";
    private static string questEndPoint = "/quests";

    private static string decisionPointEndPoint = "/decision-points";

    private static string questsEndPoint = "/quests";
    private static string lootEndPoint = "/loots";
    /// <summary>
    /// This already carries a query string, so the id is appended with no separator; id 7 gives
    /// parentURL + "/quest-events?populate=*&amp;filters[id][$eq]=7".
    /// </summary>
    private static string roomByDungeonIdEndPoint = "/quest-events?populate=*&filters[id][$eq]=";
    private static string characterSelectedEndPoint = "/characters?populate=*";
    /// <summary>
    /// The trailing slash lets getCardByIDEndPoint append a bare id as a path segment.
    /// </summary>
    private static string cardByIDEndPoint = "/cards/";
    private static string playerCardsEndPoint = "/player-cards/";
    private static string uploadDungeonToServerEndPoint = "/dungeon";
    private static string playerStatsEndPoint = "/player-stats";

    private static string axieGraphqlURL = System.Environment.GetEnvironmentVariable("GAME_GRAPHQL_URL") ?? "https://graphql-gateway.axieinfinity.com/graphql";

    /// <summary>
    /// The sign-in server and realm, read by KeycloakOIDC.
    /// </summary>
    private static string authURL = System.Environment.GetEnvironmentVariable("GAME_AUTH_URL") ?? "https://auth.game-backend.example/auth/realms/game";

    /// <summary>
    /// Fetch the starting hand in the selected deck
    /// </summary>
    /// <returns></returns>
    public static string getInitialHandEndPoint(string playerId)
    {
        // The populate[n] parameters ask for the deck's player cards, the cards and both card
        // images nested in the response. The two filters keep only decks of the given player that
        // are flagged selected. playerId is concatenated as is, so it must already be URL-safe.
        return parentURL + "/decks?populate[0]=playerCards&populate[1]=player&populate[2]=playerCards.card&populate[3]=playerCards.card.cardImage&populate[4]=playerCards.card.equippedImage&filters[player][id][$eq]=" + playerId + "&filters[selected][$eq]=true";
    }

    public static string getPlayerByIDEndPoint(string id)
    {
        return parentURL + playerByIdEndPoint + id;
    }

    public static string getRoomByDungeonIdEndPoint(int id)
    {
        return parentURL + roomByDungeonIdEndPoint + id.ToString();
    }

    public static string getRoomEndPoint()
    {
        return parentURL + roomEndPoint;
    }

    public static string getQuestEndPoint()
    {
        return parentURL + questEndPoint;
    }

    public static string getDecisionPointEndPoint()
    {
        return parentURL + decisionPointEndPoint;
    }

    public static string getAxieGraphqlEndPoint()
    {
        return axieGraphqlURL;
    }

    public static string getAuthEndPoint()
    {
        return authURL;
    }


    public static string getQuestsEndPoint()
    {
        return parentURL + questsEndPoint;
    }

    public static string getLootEndPoint()
    {
        return parentURL + lootEndPoint;
    }


    public static string getPlayerCardsEndPoint()
    {
        return parentURL + playerCardsEndPoint;
    }

    public static string getCharacterSelectedEndPoint()
    {
        return parentURL + characterSelectedEndPoint;
    }

    public static string getCardByIDEndPoint(string id)
    {
        return parentURL + cardByIDEndPoint + id;
    }

    /// <summary>
    /// Despite the verb in its name, this only returns the dungeon upload URL and sends nothing.
    /// </summary>
    public static string postDungeon()
    {
        return parentURL + uploadDungeonToServerEndPoint;
    }

    public static string getDeckEndpoint()
    {
        return parentURL + deckEndpoint;
    }

    public static string getUserProfileEndpoint()
    {
        return parentURL + userProfileEndpoint;
    }

    public static string getPlayerEndpoint()
    {
        return parentURL + playersEndPoint;
    }

    public static string getPlayerStatsEndpoint()
    {
        return parentURL + playerStatsEndPoint;
    }
}
