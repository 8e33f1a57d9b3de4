namespace EvriVia.Helpers
{
    using System;
    using System.Linq;

    /// <summary>
    /// Choice of the order in which items are drawn from a master list.
    /// </summary>
    public enum RepeatType
    {
        Ordered,	// Return all numbers of master ordered list
        OrderedFromRandom, // Get a random number in the list and then use the following numbers from there
        Random,	// Never return the same number
        RandomNoImmediateRepeats,	// Never return the same number twice in a row
        Shuffle,	// Get a specified random list of master list, loop until all are used
        // best used for a random list of items with finite choices (well shuffled blackjack deck?)
    }
}
