using System.Linq;
using Xunit;

/// <summary>The weighted draws that loot and room selection rest on.</summary>
public class LootDrawTests
{
    [Fact]
    public void WeightedBagDrawsOnlyWeightedEntriesInProportion()
    {
        var bag = new WeightedRandomBag<string>();
        bag.AddEntry("never", 0);
        bag.AddEntry("rare", 1);
        bag.AddEntry("often", 3);
        var draws = Enumerable.Range(0, 4000).Select(_ => bag.GetRandom()).ToList();
        Assert.DoesNotContain("never", draws);
        Assert.InRange(draws.Count(d => d == "often"), 2700, 3300);
    }
}
