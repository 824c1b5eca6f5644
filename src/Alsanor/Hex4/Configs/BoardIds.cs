namespace Alsanor.Hex4
{
    /// <summary>
    /// The three layers of a board cell, from the bottom up: the field, the item on it and the
    /// cover over it.
    /// </summary>
    public enum LayerId
    {
        Fields,
        Items,
        Covers
    }

    /// <summary>
    /// Neighbour directions of a board cell. NONE is the cell itself.
    /// </summary>
    public static class BoardNeighbors
    {
        public const int NONE = -1;
        public const int SOUTH_WEST = 0;
        public const int SOUTH = 1;
        public const int SOUTH_EAST = 2;
    }
}
