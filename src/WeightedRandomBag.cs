/*
 * Selects items with probability proportional to weight by storing running totals. GetRandom
 * scales a uniform draw by the total and returns the first entry whose running total reaches it;
 * e.g. weights 2 and 3 give totals 2 and 5, so a draw of 4.1 picks the second.
 */
using System;
using System.Collections.Generic;

/// <typeparam name="T">The type of the value to return</typeparam>
/// 
class WeightedRandomBag<T>
{
    private struct Entry
    {
        public double accumulatedWeight;
        public T item;
    }

    private List<Entry> entries = new List<Entry>();
    private double accumulatedWeight;
    private System.Random rand = new System.Random();

    public void AddEntry(T item, double weight)
    {
        accumulatedWeight += weight;
        entries.Add(new Entry { item = item, accumulatedWeight = accumulatedWeight });
    }

    public void clearEntries() 
    {
        entries.Clear();
        accumulatedWeight = 0;
    }

    public T GetRandom()
    {
        // With all weights 0, r is 0 and the first entry matches.
        double r = rand.NextDouble() * accumulatedWeight;

        foreach (Entry entry in entries)
        {
            if (entry.accumulatedWeight >= r)
            {
                return entry.item;
            }
        }
        return default(T); //should only happen when there are no entries
    }
}
