/*
 * A die described by its minimum and maximum values, with JSON conversion; the constructor does
 * not check that the minimum is below the maximum.
 */
using Newtonsoft.Json;

[System.Serializable]
public class Dice
{
    public int minValue;
    public int maxValue;

    public Dice(int minValue, int maxValue)
    {
        this.minValue = minValue;
        this.maxValue = maxValue;
    }

    public string toJSON()
    {
        return JsonConvert.SerializeObject(this);
    }

    public static Dice fromJSON(string json)
    {
        return JsonConvert.DeserializeObject<Dice>(json);
    }
}
