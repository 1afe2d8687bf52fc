using System.Collections.Generic;
using Xunit;

/// <summary>The rules in the model classes and helpers that the jobs read the server's data through.</summary>
public class ModelTests
{
    [Fact]
    public void ADecisionPointKeepsItsEventAndAdjacentDecisionsThroughJson()
    {
        List<DecisionPoint> points = DecisionPoint.fromJSONPlural(
            "[{\"id\":\"7\",\"name\":\"Fork\",\"biome\":\"crypt\",\"biomeSubType\":\"boss\",\"event\":{\"id\":\"3\",\"monsterRoom\":null}," +
            "\"adjacentDecisions\":[{\"id\":\"8\",\"name\":\"Right door\"},{\"id\":\"9\",\"name\":\"Left door\"}]}]");
        DecisionPoint again = DecisionPoint.fromJSONPlural("[" + points[0].toJSON() + "]")[0];

        Assert.Equal(DecisionPoint.Biome.crypt, again.biome);
        Assert.Equal(DecisionPoint.BiomeSubType.boss, again.biomeSubType);
        Assert.Equal("3", again.@event.id);
        Assert.Equal(new[] { "Right door", "Left door" }, again.adjacentDecisions.ConvertAll(d => d.name));
    }

    [Fact]
    public void TheDeckSearchPassesNamesHoldingTheSearchedCharactersInOrder()
    {
        Assert.True(UtilityMethods.CompareStringChars("", "Gladius"));
        Assert.True(UtilityMethods.CompareStringChars("gld", "Gladius"));
        Assert.False(UtilityMethods.CompareStringChars("dlg", "Gladius"));
        Assert.False(UtilityMethods.CompareStringChars("shield", "Gladius"));
    }
}
