/// <summary>
/// The list of currently accessible Textures.
/// </summary>
public enum TextureType
{
    Effects,
    /// <summary>
    /// Any Textures that occur naturally in-game should be given their own set so that
    /// they call avoid being pointed toward GFX.
    /// </summary>
    Menu,
    /// <summary>
    /// PlayersGreyscale holds the uncoloured player sheets kept apart from the normal ones.
    /// </summary>
    Players,
    PlayersGreyscale,
    Terrain,
    Weapons,
    /// <summary>
    /// Custom Textures will be loaded into their own Dictionary at startup if there
    /// are directories and files available.
    /// </summary>
    Custom
}
