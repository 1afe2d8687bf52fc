/*
 * Holds a designer-edited array that pairs each RarityType with a card template prefab, and
 * exposes it as a lookup dictionary. Awake fills an empty array with default entries. OnEnable
 * then copies the array into Map, so Map reflects the array as it stood at the last enable.
 */
namespace InterTheDungeon
{
    using UnityEngine;
    using System.Collections.Generic;
    using Sirenix.OdinInspector;
    using Sirenix.Serialization;
		using Sirenix.Utilities;

		[CreateAssetMenu(fileName = "Card Rarity Map", menuName = "Inter The Dungeon/Map/Card Rarity Map")]
    public class CardRarityMap : ScriptableObject
    {
        /// <summary>
        /// Filled from cardRarities on each enable. When two entries share a rarity, the later one
        /// overwrites the earlier. As a property it is not saved with the asset.
        /// </summary>
        public Dictionary<RarityType, GameObject> Map { get; private set; } = new Dictionary<RarityType, GameObject>();
        public CardRarityData[] cardRarities;

        void Awake()
        {
            if (cardRarities.IsNullOrEmpty())
            {
                string[] rarityNames = System.Enum.GetNames(typeof(LootRarityType));
                cardRarities = new CardRarityData[rarityNames.Length];

                for (int i = 0; i < cardRarities.Length; i++)
                {
                    cardRarities[i] = new CardRarityData()
                    {
                        cardRarity = (RarityType)i,
                        cardTemplate = null
                    };
                }
            }
        }

        void OnEnable()
        {
            foreach (var rarityData in cardRarities)
            {
                Map[rarityData.cardRarity] = rarityData.cardTemplate;
            }
        }

        [System.Serializable]
        public class CardRarityData
        {
            public RarityType cardRarity;
            public GameObject cardTemplate;
        }
    }
}
