/*
 * Wraps the list of crystals that something costs and adds up their amounts.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

[System.Serializable]
public class CrystalCost
{
    public List<Crystal> crystals;
    
    public CrystalCost(List<Crystal> crystals)
    {
        // A null list is rejected here; GetTotalCost still guards against null because the field
        // is public.
        if (crystals == null)
            throw new Exception("Crystals cannot be null");

        this.crystals = crystals;
    }

    /// <summary>
    /// Adds amounts across all colours, e.g. 2 red plus 3 blue gives 5; an empty list gives 0.
    /// </summary>
    public int GetTotalCost()
    {
        int value = 0;
        if (this.crystals != null && this.crystals.Count > 0) 
        {
            for (int i = 0; i < this.crystals.Count; i++) 
            {
                value += this.crystals[i].amount;
            }
        }
        return value;
    }

    public string toJSON()
    {
        return JsonConvert.SerializeObject(this);
    }

    public static CrystalCost fromJSON(string json)
    {
        return JsonConvert.DeserializeObject<CrystalCost>(json);
    }
}
