/// <summary>
/// A particle of the Ruins water. RuinsWater declares an array of them and uses none, so it holds
/// nothing.
/// </summary>
public class RuinsWaterParticle
{
}
