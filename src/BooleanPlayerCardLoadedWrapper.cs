/// <summary>
/// The two loaded flags of one starter card: its player card was created on the server, and its
/// card data was fetched. A class, so the requests can set the flags LoadingStatus holds.
/// </summary>
[System.Serializable]
public class BooleanPlayerCardLoadedWrapper
{
    public bool playerCardLoaded;
    public bool playerCardCardLoaded;

    public bool getPlayerCardLoaded()
    {
        return playerCardLoaded;
    }

    public void setPlayerCardLoaded(bool loaded)
    {
        playerCardLoaded = loaded;
    }

    public bool getPlayerCardCardLoaded()
    {
        return playerCardCardLoaded;
    }

    public void setPlayerCardCardLoaded(bool loaded)
    {
        playerCardCardLoaded = loaded;
    }
}
