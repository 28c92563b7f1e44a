using System.Linq;

namespace Grand_Class_Melee
{
    /// <summary>
    /// The depth drawing order, from bottom to top.
    /// </summary>
    public enum DepthType
    {
        /// <summary>
        /// Ordered from bottom to top, so a higher value draws above a lower one.
        /// </summary>
        Terrain,
        BelowPlayer,
        Player,
        AbovePlayer,
        Canopy,
        HUD
    }
}
