using UnityEngine;

/// <summary>
/// Root of the older "TA" prototype: the script of the boot object ("BootGameObject", scene
/// V2_Boot). It starts the asset bundle registry afresh, makes the player and the camera that the
/// levels drive through G (the player takes its body from the GAME bundle filed by then), and
/// stays across level loads. While callDoFrame is set, the level script drives the player and the
/// camera each frame (Whack does so in Update).
/// </summary>
class App_Top_Root : MonoBehaviour
{
    public static bool callDoFrame = true;

    public void Awake()
    {
        DontDestroyOnLoad(gameObject);
        LM_AssetBundleList.Restart();
    }

    public void Start()
    {
        G.player = new Scratch();
        G.cam = new TACamera(null);
    }
}
