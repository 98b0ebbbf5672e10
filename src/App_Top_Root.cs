/// <summary>
/// Root of the older "TA" prototype. While callDoFrame is set, the level script drives the player
/// and the camera each frame (Whack does so in Update).
/// </summary>
class App_Top_Root
{
    public static bool callDoFrame = true;
}
