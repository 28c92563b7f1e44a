/*
 * Holds six textures per biome in a fixed order: grassmove, grassmove_wildsnare, leaf, watermove,
 * objects, superstructure. The biomes come in dune, mire, ruin, wood order, unlike Biome's order,
 * so dune starts at 0, mire at 6, ruin at 12 and wood at 18.
 */
namespace Grand_Class_Melee
{
    public enum TerrainTexture
    {
        dune_grassmove,
        dune_grassmove_wildsnare,
        dune_leaf,
        dune_watermove,
        dune_objects,
        dune_superstructure,
        mire_grassmove,
        mire_grassmove_wildsnare,
        mire_leaf,
        mire_watermove,
        mire_objects,
        mire_superstructure,
        ruin_grassmove,
        ruin_grassmove_wildsnare,
        ruin_leaf,
        ruin_watermove,
        ruin_objects,
        ruin_superstructure,
        wood_grassmove,
        wood_grassmove_wildsnare,
        wood_leaf,
        wood_watermove,
        wood_objects,
        wood_superstructure,
        
        /// <summary>
        /// Shared textures follow the biome blocks at 24 to 26.
        /// </summary>
        wildsnare_watermove,

        water_simplified,
        wateredge_simplified
    }
}
