/*
 * Holds one named set of Spine animation name lists (main, death, idle, attack) and converts it to
 * and from JSON with Json.NET, either singly or as a list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

[Serializable]
public class Animation
{
    public string id;

    public string[] mainAnimation;
    public string[] deathAnimation;
    public string[] idleAnimation;
    public string[] attackAnimation;

    public Animation(string id, string[] mainAnimation, string[] deathAnimation, string[] idleAnimation, string[] attackAnimation)
    {
        this.id = id;
        this.mainAnimation = mainAnimation;
        this.deathAnimation = deathAnimation;
        this.idleAnimation = idleAnimation;
        this.attackAnimation = attackAnimation;
    }

    /// <summary>
    /// Json.NET uses this public parameterless constructor when deserializing, then fills the
    /// fields from the matching JSON keys.
    /// </summary>
    public Animation() {
		
	}

    public string toJSON()
    {
        return JsonConvert.SerializeObject(this);
    }
    public Animation fromJSON(string json)
    {
        return JsonConvert.DeserializeObject<Animation>(json);
    }
    public static List<Animation> fromJSONPlural(string json)
    {
        return JsonConvert.DeserializeObject<List<Animation>>(json);
    }
}
