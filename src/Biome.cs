using System;

namespace Grand_Class_Melee
{
    /// <summary>
    /// Style keywords used for identifying significant textures and objects for a
    /// given area.
    /// </summary>
    public enum Biome
    {
        /// <summary>
        /// Random is not a real style; it asks for one of the four named biomes.
        /// </summary>
        Random,
        Wood,
        Dune,
        Mire,
        Ruin
    }
}
