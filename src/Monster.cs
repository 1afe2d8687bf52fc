/*
 * A monster's identity, image, description, dice, animation and taxonomy, with JSON conversion.
 */
using Newtonsoft.Json;
using System;

[System.Serializable]
public class Monster 
{
    public string id;
    public string name;
    public Media image;
    public string description;
    public Dice dice;
    public Animation animation;
    public Taxonomy taxonomy;

    public Monster(string id, string name, Media image, string description, Dice dice, Animation animation, Taxonomy taxonomy)
    {
        // Animation and taxonomy may be null. With only this constructor, Newtonsoft calls it
        // during deserialization, so JSON lacking any of the five required fields throws here.
        if (id == null || name == null || image == null || description == null || dice == null) 
        {
            throw new Exception("Id, Name, Image, Description and Dice should not be null");
        }

        this.id = id;
        this.name = name;
        this.image = image;
        this.description = description;
        this.dice = dice;
        this.animation = animation;
        this.taxonomy = taxonomy;
    }

    public string toJSON() 
    {
        return JsonConvert.SerializeObject(this);
    }

    public static Monster fromJSON(string json)
    {
        return JsonConvert.DeserializeObject<Monster>(json);
    }
}
