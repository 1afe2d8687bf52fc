/*
 * Describes a playable character: its image, spine data, texture data and atlas URIs, its taxonomy
 * and its crystal list, with Newtonsoft JSON conversion. Crystal and token spending is tracked
 * only in memory, so the totals shown to the player are derived on request rather than stored.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

[System.Serializable]
public class Character 
{
    public string id;
    public string imageURI;
    public string spineDataURI;
    public string textureDataURI;
    public string atlasFileURI;
    public List<Crystal> crystals;
    public Taxonomy taxonomy;
    private int usedCrystals;//used for display total crystals, not sent to serializaton
    private int usedTokens;//used for display total tokens, not sent to serializaton
    
    public Character(string id, string imageURI, Taxonomy taxonomy, List<Crystal> crystals, string atlasFileURI = null, string spineDataURI = null, string textureDataURI = null) 
    {
        this.id = id;
        this.imageURI = imageURI;
        this.taxonomy = taxonomy;
        this.crystals = crystals;
        this.atlasFileURI = atlasFileURI;
        this.spineDataURI = spineDataURI;
        this.textureDataURI = textureDataURI;
    }

    /// <summary>
    /// Sums every crystal amount regardless of colour, then subtracts what UseCrystals has
    /// recorded; e.g. crystals of 3 and 5 after UseCrystals(2) give 6.
    /// </summary>
    public int GetTotalCrystals()
    {
        int value = 0;
        if(this.crystals != null && this.crystals.Count > 0)
        {
            for (int i = 0; i < this.crystals.Count; i++)
            {
                value += this.crystals[i].amount;
            }
        }
        value -= usedCrystals;
        return value;
    }
    
    public int GetTotalTokens()
    {
        int value = 0;
        value -= usedTokens;
        return value;
    }

    /// <summary>
    /// Adds to the running spent total without checking the available amount, so GetTotalCrystals
    /// can go below zero.
    /// </summary>
    public void UseCrystals(int value)
    {
        usedCrystals += value;
    }
    public void UseTokens(int value)
    {
        usedTokens += value;
    }
    public string toJSON()
    {
        return JsonConvert.SerializeObject(this);
    }

    public static Character fromJSON(string json)
    {
        return JsonConvert.DeserializeObject<Character>(json);
    }

    public static List<Character> fromJSONPlural(string json)
    {
        return JsonConvert.DeserializeObject<List<Character>>(json);
    }

}
