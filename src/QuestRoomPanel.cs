/*
 * Declares a quest room panel with no members of its own beyond SingletonBehaviourUI.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuestRoomPanel : SingletonBehaviourUI<QuestRoomPanel>
{
    
}
