/// <summary>
/// Three global choices for the next biome, with Next at 0.
/// </summary>
public enum NextBiomeStyle
{
    Next,
    Same,
    Random,
}
