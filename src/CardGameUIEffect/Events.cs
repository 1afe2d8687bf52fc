/*
 * Event name keys shared by EventManager callers; a registration and a trigger reach each other
 * only when they use the same string.
 */
using UnityEngine;

namespace CardGameUIEffect
{
    public class Events
    {
        public const string AttackMonster = "ATTACK_MONSTER";
        public const string HealMonster = "HEAL_MONSTER";
        public const string UpdateArrows = "UPDATE_ARROWS";
        public const string UpdateArrowsColor = "UPDATE_ARROWS_COLOR";
        public const string HideArrows = "HIDE_ARROWS";
        public const string InitDrawPile = "INIT_DRAWPILE";
        public const string UpdateCardInfo = "UPDATE_CARDINFO";
    }
}
