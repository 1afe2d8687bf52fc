/*
 * Serializable set of loading flags, each resource with a "complete" flag (the attempt finished)
 * and a "success" flag. IsAllLoaded tells whether every attempt the current roomType needs has
 * finished. IsAllLoadedSuccessfully tells whether they all succeeded. Both read roomType to add
 * the monster, trap or treasure checks. resetForNextRoom and resetStatus clear different sets of
 * flags and also zero totals in GameData.instance, so that singleton must exist when either is
 * called.
 */
using UnityEngine;
[System.Serializable]
public class LoadingStatus
{


	/// <summary>
	/// Picks which room-specific flags the two checks require. For any type other than Monster,
	/// Trap and Treasure, IsAllLoaded leaves its result false, and IsAllLoadedSuccessfully adds no
	/// further flags.
	/// </summary>
	public RoomType roomType;
	//Player
	public bool isCharacterLoadingComplete;
	public bool isCharacterLoadedSuccessfully;
	public bool isCharacterImageLoadingComplete;
	public bool isCharacterImageLoadedSuccesfully;
	public bool isPlayerLoadingComplete;
	public bool isPlayerLoadedSuccessfully;
	public bool isPlayerInitialHandLoadingComplete;
	public bool isPlayerInitialHandLoadedSuccessfully;
	public bool isPlayerHandLoadingComplete;
	public bool isPlayerHandLoadedSuccessfully;

    /// <summary>
    /// Four wrappers, each with two checks that isInitialPlayerCardsCreated reads; these are the
    /// only flags that are not plain bools.
    /// </summary>
    public BooleanPlayerCardLoadedWrapper isGladiusLoadedSuccessfully=  new BooleanPlayerCardLoadedWrapper();
    public BooleanPlayerCardLoadedWrapper isShieldLoadedSuccessfully = new BooleanPlayerCardLoadedWrapper();
    public BooleanPlayerCardLoadedWrapper isThrowingDagger1LoadedSuccessfully = new BooleanPlayerCardLoadedWrapper();
    public BooleanPlayerCardLoadedWrapper isThrowingDagger2LoadedSuccessfully = new BooleanPlayerCardLoadedWrapper();



	//monster

	public bool isMonsterHandLoadingComplete;
	public bool isMonsterHandLoadedSuccessfully;

	public bool isMonsterImageLoadingComplete;
	public bool isMonsterImageLoadedSuccessfully;



	//room
	public bool isRoomLoadingComplete;
	public bool isQuestLoadingComplete;
	public bool isRoomLoadedSuccessfully;
	public bool isQuestLoadedSuccessfully;

	public bool isDecisionPointLoadingComplete;
	public bool isDecisionPointLoadedSuccessfully;
	public bool isAllDecisionPointsLoadingComplete;
	
	public bool isQuestsLoadingComplete;
	public bool isQuestsLoadedSuccessfully;
	
	public bool isAllLootIdsLoadingComplete;
	public bool isAllLootIdsLoadedSuccessfully;
	public bool isAllDecisionPointsLoadedSuccessfully;
	//room image

	public bool isRoomImageLoadingComplete;
	public bool isRoomImageLoadedSuccessfully;

	public bool isTreasureHandLoadingComplete;
	public bool isTreasureHandLoadedSuccessfully;
	//TrapCard

	public bool isTrapCardLoadingComplete;
	public bool isTrapCardLoadingSuccessfully;

    public bool isPlayerCardsLoadingComplete;
    public bool isPlayerCardsLoadingSuccessfully;
    /// <summary>
    /// Clears room, decision point, monster, treasure and trap flags but keeps the character,
    /// player, hand, quest, loot id and player card flags, so the next room waits only on
    /// room-level loads again. It also zeroes both card value totals in GameData.
    /// </summary>
    public void resetForNextRoom()
	{
        //room
        isDecisionPointLoadingComplete = isDecisionPointLoadedSuccessfully = false;
        isAllDecisionPointsLoadingComplete = isAllDecisionPointsLoadedSuccessfully = false;
        isRoomLoadingComplete = isRoomLoadedSuccessfully = false;
        isRoomImageLoadingComplete = isRoomImageLoadedSuccessfully = false;
        isMonsterHandLoadingComplete = isMonsterHandLoadedSuccessfully = false;
        isMonsterImageLoadingComplete = isMonsterImageLoadedSuccessfully = false;


        //Decision point

        isTreasureHandLoadingComplete = isTreasureHandLoadedSuccessfully = false;

        isTrapCardLoadingComplete = isTrapCardLoadingSuccessfully = false;

        GameData.instance.monsterCardValueTotal = 0;
        GameData.instance.playerUsedCardsTotalValue = 0;
    }
    /// <summary>
    /// Wider than resetForNextRoom: it also clears character, character image, player hand and
    /// quest flags. It leaves isPlayerLoadingComplete, the initial hand, player card and loot id
    /// flags and the four wrappers unchanged, and zeroes only monsterCardValueTotal.
    /// </summary>
    public void resetStatus()
	{
		//room
		 isDecisionPointLoadingComplete=isDecisionPointLoadedSuccessfully=false;
        isAllDecisionPointsLoadingComplete = isAllDecisionPointsLoadedSuccessfully = false;
		 isRoomLoadingComplete = isRoomLoadedSuccessfully = false;
        isRoomImageLoadingComplete = isRoomImageLoadedSuccessfully = false;
        //char
        isCharacterLoadingComplete = isCharacterLoadedSuccessfully = false;
        isCharacterImageLoadingComplete = isCharacterImageLoadedSuccesfully = false;
        //player hand
        isPlayerHandLoadingComplete = isPlayerHandLoadedSuccessfully = false;
        //monster
        isMonsterHandLoadingComplete = isMonsterHandLoadedSuccessfully = false;

        isMonsterImageLoadingComplete = isMonsterImageLoadedSuccessfully = false;
        //Decision point
      
        isTreasureHandLoadingComplete = isTreasureHandLoadedSuccessfully=false;
        //trap card
        isTrapCardLoadingComplete = isTrapCardLoadingSuccessfully = false;
        //quest
		isQuestLoadedSuccessfully = false;
		isQuestLoadingComplete = false;
        // A new run starts with no monster card total from the last run's room.
        GameData.instance.monsterCardValueTotal = 0;
    }
	/// <summary>
	/// True only when the decision point attempt both finished and succeeded; either flag false
	/// gives false.
	/// </summary>
	public bool isDecisionPointLoaded()
	{
		bool loaded=false;
        if (isDecisionPointLoadingComplete && isDecisionPointLoadedSuccessfully)
        {
			loaded=true;
        }
		return loaded;
    }

    /// <summary>
    /// Same rule as isDecisionPointLoaded, applied to the deck builder's player cards.
    /// </summary>
    public bool isDeckBuilderPlayerCardsLoaded()
    {
        bool loaded = false;
        if (isPlayerCardsLoadingComplete && isPlayerCardsLoadingSuccessfully)
        {
            loaded = true;
        }
        return loaded;
    }
    /// <summary>
    /// Needs both checks on all four wrappers; any one false among the eight makes the initial
    /// cards count as not created.
    /// </summary>
    public bool isInitialPlayerCardsCreated()
    {
        if (isGladiusLoadedSuccessfully.getPlayerCardLoaded()
			&& isGladiusLoadedSuccessfully.getPlayerCardCardLoaded()
			&& isShieldLoadedSuccessfully.getPlayerCardLoaded()
            && isShieldLoadedSuccessfully.getPlayerCardCardLoaded()
            && isThrowingDagger1LoadedSuccessfully.getPlayerCardLoaded()
            && isThrowingDagger1LoadedSuccessfully.getPlayerCardCardLoaded()
            && isThrowingDagger2LoadedSuccessfully.getPlayerCardLoaded()
            && isThrowingDagger2LoadedSuccessfully.getPlayerCardCardLoaded()
            )
        {
            return true;
        }
        return false;
    }
	/// <summary>
	/// Reports "finished", not "succeeded". A failed room, room image or character load ends the
	/// wait with true at once, and the failure then shows in IsAllLoadedSuccessfully. Example: room
	/// and image loaded and all player and character steps complete, but
	/// isCharacterLoadedSuccessfully false, gives true. A Trap room whose hand is complete but
	/// whose trap card is not yet complete gives false.
	/// </summary>
	public bool IsAllLoaded()
	{
		bool status = false;
		if (isRoomLoadingComplete)
		{
			if (isRoomLoadedSuccessfully)
			{
				if (isRoomImageLoadingComplete)
				{
					if (isRoomImageLoadedSuccessfully)
					{
						// The initial cards condition is waived when
						// GameData.instance.loadExistingUser is set.
						if ((isPlayerLoadingComplete&& isPlayerInitialHandLoadingComplete && isCharacterLoadingComplete && isCharacterImageLoadingComplete && (isInitialPlayerCardsCreated()||GameData.instance.loadExistingUser)))
                        {
							if (isCharacterLoadedSuccessfully)
							{
								if (isCharacterImageLoadingComplete)
								{
									if (roomType == RoomType.Monster)
									{
										status = isPlayerHandLoadingComplete && isMonsterHandLoadingComplete && isMonsterImageLoadingComplete;
									}
									else if (roomType == RoomType.Trap)
									{
										status = isPlayerHandLoadingComplete  && isTrapCardLoadingComplete;
									}
									else if (roomType == RoomType.Treasure)
									{
										status = isPlayerHandLoadingComplete  && isTreasureHandLoadingComplete;
									}
								}
							}
							else
							{
								status = true;
							}
						}
						
					}
					else
					{
						status = true;
					}
				}
			}
			else
			{
				status = true;
			}
		}
		
		return status;

	}
	public bool IsAllLoadedSuccessfully()
	{
		// The six shared success flags come first, and the room-type step only runs when all six
		// hold, so a false base stays false. For a type outside the three cases, the base alone is
		// returned.
		bool status=isRoomLoadedSuccessfully && isRoomImageLoadedSuccessfully && isPlayerLoadedSuccessfully && isPlayerInitialHandLoadedSuccessfully && isCharacterLoadedSuccessfully && isCharacterImageLoadedSuccesfully;
		if (roomType == RoomType.Monster)
		{
			if(status)
				status = isPlayerHandLoadedSuccessfully && isMonsterHandLoadedSuccessfully && isMonsterImageLoadedSuccessfully;
		}
		else if (roomType==RoomType.Trap)
		{
			if (status)
				status = isPlayerHandLoadedSuccessfully && isTrapCardLoadingSuccessfully;
		}
		else if (roomType == RoomType.Treasure)
		{
			if (status)
				status = isPlayerHandLoadedSuccessfully && isTreasureHandLoadedSuccessfully;
		}

		return status;
	}
}
