/*
 * A quantity of crystals of one colour, convertible to and from JSON.
 */
using Newtonsoft.Json;
using System;
[System.Serializable]
public class Crystal
{
    public int amount;
    public string color;

    public Crystal(int amount, string color)
    {
        // Only colour is validated; amount may be zero or negative.
        if (color == null)
            throw new Exception("Color cannot be null");

        this.amount = amount;
        this.color = color;
    }

    public string toJSON()
    {
        return JsonConvert.SerializeObject(this);
    }

    public static Crystal fromJSON(string json)
    {
        return JsonConvert.DeserializeObject<Crystal>(json);
    }
}
