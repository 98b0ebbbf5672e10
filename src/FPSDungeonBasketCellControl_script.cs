/*
 * Raises or lowers rendering cost for the dungeon cell scene by one step per call, as the
 * scene-specific strategy that Awake registers with FPSControl_script. Awake sets the starting
 * quality and the frame rate limits. Each decrease call walks a fixed ladder: level-of-detail
 * drops first, then shadow cutoff, light distance, and finally camera draw distance. Increases
 * restore only draw distance and then light distance. Running totals of both distances are kept so
 * averages can be taken over all calls.
 */
using UnityEngine;
public class FPSDungeonBasketCellControl_script : FPSBasketControl_script {
    protected static GameObject dirt;
    protected static GameObject blocks;
    /** Used to clamp farClipPlane.
      */
    protected float farClipPlaneMin;
    protected float farClipPlaneMax;
    /** Used to clamp pixelLightsDist.
      */
    protected float pixelLightsDistMin;
    protected float pixelLightsDistMax;
    /** Used to keep count of total pixelLightsDist, avgPixelLightsDist =
      * totalPixelLightsDist / totalModifyCounts.
      */
    public static float totalPixelLightsDist;
    /** Used to keep count of total farClipPlane, avgFarClipPlane =
      * totalFarClipPlane / totalModifyCounts.
      */
    public static float totalFarClipPlane;
    /** Holds count of modify calls.
      */
    public static float totalModifyCounts;
    /** Level of LOD: 4 (Med), 3 (Low), 2 (VL), 1 (XL), 0 (XXL), -1 (FX).
      */
    public static int LODLevel;
    public FPSDungeonBasketCellControl_script() {
    }
    public void Awake() {
        farClipPlaneMin = 50.0f;
        farClipPlaneMax = 90.0f;
        pixelLightsDistMin = 0.0f;
        pixelLightsDistMax = 90.0f;
        totalPixelLightsDist = 0.0f;
        totalFarClipPlane = 0.0f;
        // Starting the count at 1 means the average formula never divides by zero, even before the
        // first call.
        totalModifyCounts = 1.0f;
        LODLevel = 4;
        // Registering here lets FPSControl_script call ModifyFPSStrategyLevel on this scene's
        // ladder.
        FPSControl_script.basketSpecificFPSControlScript = this;
        FPSControl_script.delayInSecondsForNextPossibleLevelChange = 3.0f;
        (Camera.main as Camera).farClipPlane = this.farClipPlaneMax;
        CharacterShadow.shadowDistanceCutoff = 0.9f;
        CharacterShadow.pixelLightsDist = this.pixelLightsDistMax;
        dirt = GameObject.Find("Dirt");
        blocks = GameObject.Find("Blocks");
        FPSControl_script.lowerLimit = 40.0f;
        FPSControl_script.upperLimit = 50.0f;
    }
    /// <summary>
    /// Returns false on every path. From the Awake state, six decrease calls drop stair physics,
    /// swap in low-detail torches, zero the shadow cutoff, remove the blocks, remove the dirt and
    /// switch to LoLOD. After that, 90 calls lower pixelLightsDist from 90 to 0, and 40 more lower
    /// farClipPlane from 90 to 50; further decreases change nothing.
    /// </summary>
    public override bool ModifyFPSStrategyLevel(bool increase) {
        bool levelExecuted = false;
        if (increase) {
            // An increase never raises LODLevel or restores dropped objects; it only adds 1 to
            // draw distance and then to light distance, up to their maxima.
            if ((Camera.main as Camera).farClipPlane < this.farClipPlaneMax) {
                (Camera.main as Camera).farClipPlane++;
            } else if (CharacterShadow.pixelLightsDist < this.pixelLightsDistMax) {
                CharacterShadow.pixelLightsDist++;
            }
        } else if (LODLevel == 4) {
            DropStairPhysics();
            // Leaving level 4 also lowers FPSControl_script's limits from 40 and 50 to 20 and 30.
            FPSControl_script.lowerLimit = 20.0f;
            FPSControl_script.upperLimit = 30.0f;
            FPSControl_script.delayInSecondsForNextPossibleLevelChange = 2.0f;
            LODLevel = 3;
        } else if (LODLevel == 3) {
            DropHighLODTorches();
            FPSControl_script.delayInSecondsForNextPossibleLevelChange = 2.0f;
            LODLevel = 2;
        } else if (CharacterShadow.shadowDistanceCutoff > 0) {
            CharacterShadow.shadowDistanceCutoff = 0;
            FPSControl_script.delayInSecondsForNextPossibleLevelChange = 2.0f;
        } else if (LODLevel == 2) {
            DropBlocks();
            FPSControl_script.delayInSecondsForNextPossibleLevelChange = 2.0f;
            LODLevel = 1;
        } else if (LODLevel == 1) {
            DropDirt();
            FPSControl_script.delayInSecondsForNextPossibleLevelChange = 2.0f;
            LODLevel = 0;
        } else if (LODLevel == 0) {
            GB_Cell_script.TurnOnLoLOD();
            // Unlike the 2 s set after the earlier steps, no delay is set after the switch to
            // LoLOD.
            FPSControl_script.delayInSecondsForNextPossibleLevelChange = 0.0f;
            LODLevel = -1;
        } else if (CharacterShadow.pixelLightsDist > this.pixelLightsDistMin) {
            CharacterShadow.pixelLightsDist--;
        } else if ((Camera.main as Camera).farClipPlane > this.farClipPlaneMin) {
            (Camera.main as Camera).farClipPlane--;
        }
        // Totals are updated on every call, including calls that change nothing, using values read
        // after this call's change.
        totalModifyCounts++;
        totalPixelLightsDist += CharacterShadow.pixelLightsDist;
        totalFarClipPlane += (Camera.main as Camera).farClipPlane;
        return levelExecuted;
    }
    public static void DropStairPhysics() {
        GB_Cell_script.canRunStairPhysics = false;
        GB_Cell_script.RemoveFallingBlocks();
    }
    public static void DropBlocks() {
        // Each drop runs once per ladder because LODLevel moves past its step; it deactivates the
        // hierarchy, destroys it, then clears the static reference.
        blocks.SetActiveRecursively(false);
        GameObject.Destroy(blocks);
        blocks = null;
    }
    public static void DropHighLODTorches() {
        PlaceTorchLights_script.SwitchInLowLODLights();
    }
    public static void DropDirt() {
        dirt.SetActiveRecursively(false);
        GameObject.Destroy(dirt);
        dirt = null;
    }
}
