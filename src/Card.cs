/*
 * Describes one card: its identity, rarity, type, target, images, modifiers, special abilities,
 * taxonomy and attributes, plus the equipment modifier names that select how an equipped sprite is
 * placed for the whole card, the left hand or the right hand. Json.NET converts it both ways;
 * fromJSON builds through the sole constructor, matching JSON keys to parameter names.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

[Serializable]
public class Card
{
    public string id;
    public string name;
    public string nftAddress;
    public Media cardImage;
    public Media equippedImage;
    public string flavorText;
    public RarityType rarity;
    public CardType cardType;
    public TargetType target;
    public EquippableModifier equippableModifier;
    public NonEquippableModifier nonEquippableModifier;
    public List<SpecialAbility> specialAbilities;

    public string equipmentModifierType;
    public string lhEquipmentModifierType;
    public string rhEquipmentModifierType;

    public Taxonomy taxonomy;
    public List<Attribute> attributes;

    /// <summary>
    /// The first eight arguments are positional, so all three equipment modifier names must be
    /// passed, even as null; the rest default to null.
    /// </summary>
    public Card(string id, string name, RarityType rarity, CardType cardType, TargetType target, string equipmentModifierType, string lhEquipmentModifierType, string rhEquipmentModifierType, Media cardImage = null, Media equippedImage = null, string flavorText = null, string nftAddress = null,  EquippableModifier equippableModifier = null, NonEquippableModifier nonEquippableModifier = null, List<SpecialAbility> specialAbilities = null, Taxonomy taxonomy = null, List<Attribute> attributes = null)
    {
        //set required fields
        this.id = id;
        // No field is checked here, so id and name may be null.
        this.name = name;
        this.rarity = rarity;
        this.cardType = cardType;
        this.target = target;

        //set optionalfields incase they are provided to the constructor
        this.cardImage = cardImage;
        this.equippedImage = equippedImage;
        this.flavorText = flavorText;
        this.nftAddress = nftAddress;
        this.equippableModifier = equippableModifier;
        this.nonEquippableModifier = nonEquippableModifier;
        this.specialAbilities = specialAbilities;
        this.equipmentModifierType = equipmentModifierType;
        this.lhEquipmentModifierType = lhEquipmentModifierType;
        this.rhEquipmentModifierType = rhEquipmentModifierType;
        this.taxonomy = taxonomy;
        this.attributes = attributes;
    }

    public static Card createCard(string id)
    {
        // Builds a placeholder with only the id: the name and all optional fields are null, it is
        // a common hero card targeting self, and the taxonomy slot gets ("1", "beast").
        return new Card(id, null, RarityType.common, CardType.hero, TargetType.self, null, null, null, null, null, null, null, null, null, null, new Taxonomy("1", "beast"));
    }

    public string toJSON()
    {
        return JsonConvert.SerializeObject(this);
    }
    public static Card fromJSON(string json)
    {
        return JsonConvert.DeserializeObject<Card>(json);
    }
}
