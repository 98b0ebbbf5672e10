/// <summary>
/// Markers along the Ruins water. RuinsWater declares one and uses none of it, so it holds nothing.
/// </summary>
public class WaterMarkers
{
}
