using System;

namespace Sandbox
{
    /// <summary>
    /// Where a character is, lives or works: a building of a block of a city. buildingID is the
    /// building's index in CityBlock.buildings.
    /// </summary>
    [Serializable]
    public class Location
    {
        public int cityID;
        public int blockID;
        public short buildingID;
    }
}
