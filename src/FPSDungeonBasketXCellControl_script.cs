/*
 * Works as a one-step-per-call quality controller for the X cell scene, registered with
 * FPSControl_script in Awake. Its decrease ladder has a single level-of-detail step, LoLOD,
 * followed by light distance, shadow rendering and then camera draw distance. It starts with a
 * farther draw distance of 125. Increases restore draw distance and then light distance, and every
 * call adds the current values to the running totals.
 */
using UnityEngine;
using System;
public class FPSDungeonBasketXCellControl_script : FPSBasketControl_script {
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
    /** Level of LOD: 0 (Max), -1 (LoLOD).
      */
    public static int LODLevel;
    public FPSDungeonBasketXCellControl_script() {
    }
    public void Awake() {
        farClipPlaneMin = 50.0f;
        farClipPlaneMax = 125.0f;
        pixelLightsDistMin = 0.0f;
        pixelLightsDistMax = 90.0f;
        totalPixelLightsDist = 0.0f;
        totalFarClipPlane = 0.0f;
        totalModifyCounts = 1.0f;
        // Starting at level 0 means the first decrease call goes straight to LoLOD.
        LODLevel = 0;
        FPSControl_script.basketSpecificFPSControlScript = this;
        FPSControl_script.delayInSecondsForNextPossibleLevelChange = 3.0f;
        (Camera.main as Camera).farClipPlane = this.farClipPlaneMax;
        CharacterShadow.shadowDistanceCutoff = 0.9f;
        CharacterShadow.pixelLightsDist = this.pixelLightsDistMax;
        dirt = GameObject.Find("Dirt");
        blocks = GameObject.Find("Blocks");
        // These limits are 20 and 50, compared with 40 and 50 in the dungeon basket cell
        // controller.
        FPSControl_script.lowerLimit = 20.0f;
        FPSControl_script.upperLimit = 50.0f;
    }
    /// <summary>
    /// Returns false on every path. From the Awake state, decrease calls first switch on LoLOD.
    /// They then take 90 calls to bring pixelLightsDist to 0, one call to turn off shadow
    /// rendering, and 75 calls to bring farClipPlane from 125 to 50. An increase never turns
    /// renderShadows back on.
    /// </summary>
    public override Boolean ModifyFPSStrategyLevel(Boolean increase) {
        Boolean levelExecuted = false;
        if (increase) {
            if ((Camera.main as Camera).farClipPlane < this.farClipPlaneMax) {
                (Camera.main as Camera).farClipPlane++;
            } else if (CharacterShadow.pixelLightsDist < this.pixelLightsDistMax) {
                CharacterShadow.pixelLightsDist++;
            }
        } else if (LODLevel == 0) {
            GB_XCell_script.TurnOnLoLOD();
            FPSControl_script.delayInSecondsForNextPossibleLevelChange = 0.0f;
            LODLevel = -1;
        } else if (CharacterShadow.pixelLightsDist > this.pixelLightsDistMin) {
            CharacterShadow.pixelLightsDist--;
        } else if (CharacterShadow.renderShadows) {
            CharacterShadow.renderShadows = false;
        } else if ((Camera.main as Camera).farClipPlane > this.farClipPlaneMin) {
            (Camera.main as Camera).farClipPlane -= 1;
        }
        totalModifyCounts++;
        totalPixelLightsDist += CharacterShadow.pixelLightsDist;
        totalFarClipPlane += (Camera.main as Camera).farClipPlane;
        return levelExecuted;
    }
    /// <summary>
    /// These helpers act on GB_XCell_script and on the scene's Dirt and Blocks objects the same way
    /// as in the dungeon basket cell controller.
    /// </summary>
    public static void DropStairPhysics() {
        GB_XCell_script.canRunStairPhysics = false;
        GB_XCell_script.RemoveFallingBlocks();
    }
    public static void DropBlocks() {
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
