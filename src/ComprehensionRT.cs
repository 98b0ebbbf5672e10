/*
 * Runs one comprehension round. On its first frame it builds a fact card, a row of fact tiles and
 * timeser collectable spheres, then slides the parent up for 1.5 s while blending its shaders, and
 * after that keeps it hovering and spinning. Each frame it steps the tiles, the card and every
 * sphere, relaunches spheres that ask for it, and throws held spheres when WalkScratch_script's
 * throw flag is set. The throw follows a Bezier curve at the parent when the parent is in the aim
 * cone. Once every sphere reports 2 the card accepts input, and the card's return code drives
 * feedback, teardown and the final return of 1.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

public class ComprehensionRT_script
{
}

//Comprehension Ruins Task
public class ComprehensionRT
{
    public int timeser; // the number of facts spheres in total
    public int timesee; // the factor that we use the facts from
    public GameObject cardLocator;
    public GameObject cardGameObject;
    public GameObject battleCardRoot;
    public Texture2D answerGreen;
    public Texture2D answerBlue;
    public Texture2D answerRed;
    public Texture2D[] cardTextures;
    public GameObject sphereOriginal;
    public Transform parent;
    public GameObject numberBillboard;
    /// <summary>
    /// Mode 0 covers only the wake-up slide; any other value means hovering.
    /// </summary>
    protected int mode; //0 == beinning pickup phase
    protected bool launchMode;
    protected int currentSphereLaunchIdx;
    protected int currentSphereThrowIdx;
    protected int currentTileShrinkIdx;
    /// <summary>
    /// Set after a correct answer so that the lazy build below cannot run again.
    /// </summary>
    protected bool almostDone;
    protected bool done;
    protected HorizontalFact factCard;
    protected FactTiles factTiles;
    protected CollectableSphere[] sphereList;
    protected float startTime;
    protected float hoverStartTime;
    protected float lastThrow;
    protected float lastLaunch;
    protected bool wakingUp;
    protected Vector3 startLoc;
    protected Vector3 endLoc;
    protected bool pickupsDone;
    protected bool answering;
    protected GameObject plateA;
    protected int numShaders;
    protected SnakeReticle reticle;

    public ComprehensionRT()
    {
        //Card initial
        mode = 0;
        launchMode = false;
        done = false;
        almostDone = false;
        factCard = null;
        factTiles = null;
        currentSphereLaunchIdx = -1;
        currentSphereThrowIdx = -1;
        currentTileShrinkIdx = -1;
        wakingUp = true;
        pickupsDone = false;
        answering = false;
        reticle = null;
        lastThrow = Time.time;
        lastLaunch = Time.time;
        // Reseeds Unity's random generator before the spheres draw from it for launches and hover
        // timing.
        UnityEngine.Random.seed = UnityEngine.Random.Range(0, 10000);
        TAWindowBase.SetHints(2);
        GB.CurrentGameModeMusic = GB.GameModeMusicEnum.COLLECTING;
    }

    public int DoFrame()
    {
        if (done)
        {
            return 1;
        }
        // The public fields must be assigned before the first DoFrame, because this build reads
        // them. cardTextures is indexed by timesee - 1, so timesee must lie between 1 and the
        // array's length. Each build also moves cardLocator 12.6 along its own -right and 2.5 up.
        if (factCard == null || factTiles == null || sphereList == null)
        {
            if (!almostDone)
            {
                factCard = new HorizontalFact(timeser, timesee, battleCardRoot);
                factCard.answerGreen = answerGreen;
                factCard.answerBlue = answerBlue;
                factCard.answerRed = answerRed;
                factCard.DisableInput();
                Vector3 tilesTowards = cardLocator.transform.rotation * -Vector3.right;
                cardLocator.transform.position += tilesTowards * 12.6f + Vector3.up * 2.5f;
                factTiles = new FactTiles(timeser, cardTextures[timesee - 1], cardGameObject, cardLocator.transform, tilesTowards);
                FaceScratch();

                if (plateA == null)
                {
                    plateA = FindChild(parent.gameObject, "MetalClaw_Final/MetalEye_RefMaker_3:topClaw/MetalEye_RefMaker_3:plateA");
                }

                // The parent slides from its start position to a point 1.1 higher, and that raised
                // point is also every sphere's hover height.
                startLoc = parent.position;
                endLoc = startLoc + Vector3.up * 1.1f;
                sphereList = new CollectableSphere[timeser];
                for (int i = 0; i < timeser; i++)
                {
                    sphereList[i] = new CollectableSphere(sphereOriginal, timesee, numberBillboard, endLoc);
                }
                startTime = Time.time;
                TAWindowBase.RaiseGameHUD(0);
                mode = 0;
            }
        }
        if (factTiles != null)
        {
            factTiles.DoFrame();
            if (factCard != null)
            {
                FaceScratch();
            }
        }
        int retVal = 0;
        // The card is stepped before the mode check, so it also runs during the wake-up slide.
        if (factCard != null)
        {
            retVal = factCard.DoFrame();
        }
        if (mode == 0)
        {
            // During the slide the method returns early, so no sphere is stepped or launched until
            // the slide ends.
            if (wakingUp) //slide forward wake up
            {
                float slidePercent = (Time.time - startTime) / 1.5f;
                if (slidePercent > 1f)
                {
                    slidePercent = 1f;
                }
                if (slidePercent == 1f)
                {
                    mode = 1;
                    parent.position = endLoc;
                    hoverStartTime = Time.time;
                    wakingUp = false;
                }
                else
                {
                    parent.position = Vector3.Lerp(startLoc, endLoc, slidePercent);
                }
                UpdateShaders(slidePercent, parent);
                return 0;
            }
        }
        else
        {
            //perform hovering
            float hoverTime = Time.time - hoverStartTime;
            // Bobs 0.1 around the raised point with a 2 s period and spins at 45 degrees per
            // second.
            float hoverPercent = hoverTime * 0.5f;
            float yOffset = Mathf.Sin(6.2831855f * hoverPercent) * 0.1f;
            Vector3 v = endLoc;
            v.y += yOffset;
            parent.position = v;
            parent.Rotate(0, 45f * Time.deltaTime, 0);
        }
        // pickupsDone stays true only if every sphere returned 2 this frame, meaning each one has
        // hit the target or is hiding after a timeout.
        pickupsDone = true;
        for (int i = 0; i < timeser; i++)
        {
            int clickRetVal = sphereList[i].DoFrame();
            if (clickRetVal != 2)
            {
                pickupsDone = false;
            }
            // A throw needs a held sphere (code 1) and at least 0.5 s since the last throw.
            // lastThrow is updated inside the loop, so at most one sphere is thrown per frame. The
            // reticle appears with the first held sphere and is dropped after each throw.
            if (clickRetVal == 1 && Time.time - lastThrow > 0.5f)
            {
                if (reticle == null)
                {
                    reticle = new SnakeReticle(parent.position);
                }
                if (WalkScratch_script.throwingForRuins && Time.time - WalkScratch_script.startThrowTime > 0.2957f)
                {
                    if (IsMiniBossTargetable())
                    {
                        sphereList[i].ThrowSphere(parent.gameObject, factTiles);
                    }
                    else
                    {
                        sphereList[i].ThrowSphere();
                    }
                    lastThrow = Time.time;
                    reticle = null;
                }
            }
            else if (clickRetVal == 3 && Time.time - lastLaunch > 1f)
            {
                sphereList[i].LaunchSphere(parent);
                lastLaunch = Time.time;
                int tileIdx = factTiles.GetNextAvailableTile();
                if (tileIdx > -1)
                {
                    factTiles.StartShrink(tileIdx);
                }
            }
        }

        if (reticle != null)
        {
            if (IsMiniBossTargetable())
            {
                reticle.LockOn();
            }
            else
            {
                reticle.LockOff();
            }
        }
        // Input is enabled only once, guarded by answering.
        if (pickupsDone && !answering)
        {
            factCard.EnableInput();
            WalkScratch_script.startThinking = true;
            GB.CurrentGameModeMusic = GB.GameModeMusicEnum.NONE;
            answering = true;
        }
        // Code 1 is a correct answer: it shows feedback, resets the shared pickup counters, sets
        // almostDone and replaces plateA with exploding pieces.
        if (retVal == 1)
        {
            factCard.DisplayCorrectAnswerGreen(2f);
            AudioUtils_script.PlayDelayed(ScoreControl_script.s_audio, SndC.C.correctMiniFinal, Time.time + 0.125f);
            WalkScratch_script.stopThinkingYeah = true;
            GameHUD_Pickups.numPickedUp = 0;
            GameHUD_Pickups.numThrown = 0;
            GameHUD_Pickups.lowerPickupFrame = true;
            almostDone = true;
            Explode(plateA);
        }
        if (retVal == 2)
        {
            factCard.DisplayWrongAnswerRed(2f);
            WalkScratch_script.sadThinking = true;
            ScoreControl_script.s_audio.PlayOneShot(SndC.C.wrong2);
        }
        // Code 3 tears down the card and tiles and ends the round; later calls return 1 at once
        // because done is set.
        if (retVal == 3)
        {
            if (factCard != null)
            {
                factCard.Destroy();
            }
            if (factTiles != null)
            {
                factTiles.Destroy();
            }
            factCard = null;
            factTiles = null;
            WalkScratch_script.stopThinking = true;
            done = true;
            TAWindowBase.SetHints(1);
            GB.CurrentGameModeMusic = GB.GameModeMusicEnum.WALKING;
            return 1;
        }
        if (retVal == 4)
        {
            factCard.DisplayCorrectAnswerGreen(2f, true);
        }
        if (retVal == 5)
        {
            factCard.Reset();
            WalkScratch_script.startThinking = true;
        }
        return 0;
    }

    /// <summary>
    /// Returns true when the parent is within 25 units of GB.scratchWrapper and the aim lies within
    /// about 12.8 degrees of the camera-to-parent direction (dot product at least 0.975). The aim
    /// is the wrapper's local right, or the camera-to-reticle rest point once a reticle exists. On
    /// the easy camera both directions are flattened, so only the horizontal angle counts.
    /// </summary>
    protected bool IsMiniBossTargetable()
    {
        Vector3 towardsMe = parent.position;
        if ((GB.scratchWrapper.transform.position - towardsMe).magnitude > 25f)
        {
            return false;
        }
        Vector3 awayFromMe = GB.scratchWrapper.transform.TransformDirection(Vector3.right);
        if (reticle != null)
        {
            awayFromMe = reticle.GetReticleRestLocation() - Camera.main.transform.position;
        }
        towardsMe = towardsMe - Camera.main.transform.position;
        if (FileIO_script.IsCurrentCameraEasy())
        {
            awayFromMe.y = 0.0f;
            towardsMe.y = 0.0f;
        }
        awayFromMe.Normalize();
        towardsMe.Normalize();
        float dotty = Vector3.Dot(awayFromMe, towardsMe);
        if (dotty < 0.975f)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// When either the object or the named child is missing, this logs the path along with the
    /// current basket and calls Application.Quit.
    /// </summary>
    protected GameObject FindChild(GameObject obj, string childName)
    {
        String parentName = "obj(null)";
        if(obj){parentName = obj.name;}
        Transform t = null;
        if (obj) { t = obj.transform.FindChild(childName); }
        if (!obj || !t)
        {
            Debug.Log(parentName + "/" + childName + " is null in Ruins" + LevelControl_script.currentBasket);
            Application.Quit();
        }
        return t.gameObject;
    }

    /// <summary>
    /// Clones obj in place and hides the original. Each direct child of the clone then gets a
    /// convex MeshCollider and a Rigidbody, pushed outward from the parent position with force 2000
    /// and radius 10. Substring(20, 6) requires the name to have at least 26 characters.
    /// </summary>
    protected void Explode(GameObject obj)
    {
        GameObject newParent = (GameObject)UnityEngine.Object.Instantiate(obj, obj.transform.position, obj.transform.rotation);
        newParent.name = obj.name.Substring(20,6) + "_Explode_" + MiniBossController.numFinished;
        obj.SetActiveRecursively(false);
        float explosionForce = 2000f;
        float explosionRadius = 10f;
        foreach (Transform t in newParent.transform)
        {
            MeshCollider col = t.gameObject.AddComponent<MeshCollider>();
            col.convex = true;
            Rigidbody r = t.gameObject.AddComponent<Rigidbody>();
            r.AddExplosionForce(explosionForce, parent.position, explosionRadius);
        }
    }

    /// <summary>
    /// Sets _BlendFactor on every renderer below shaderTrans, recursing through all depths; the
    /// root object itself is not touched.
    /// </summary>
    protected void UpdateShaders(float num, Transform shaderTrans)
    {
        foreach (Transform o in shaderTrans)
        {
            if (o.gameObject.renderer != null)
            {
                o.gameObject.renderer.material.SetFloat("_BlendFactor", num);
            }
            UpdateShaders(num, o);
        }
    }

    /// <summary>
    /// A temporary object 3 above the parent is yawed toward GB.scratchWrapper at its own height
    /// and then pitched 90 degrees. The card takes that pose, and the tiles take it shifted 6 along
    /// its local right. This runs every frame while the card and tiles exist, so both keep facing
    /// the wrapper.
    /// </summary>
    protected void FaceScratch()
    {
        GameObject obj = new GameObject();
        obj.transform.position = parent.position + Vector3.up * 3;
        obj.transform.rotation = parent.rotation;
        Vector3 t = GB.scratchWrapper.transform.position;
        t.y = obj.transform.position.y;
        obj.transform.LookAt(t);
        obj.transform.rotation *= Quaternion.Euler(90, 0, 0); //point matador towards scratch's face
        factCard.SetTransform(obj.transform);
        obj.transform.position += obj.transform.TransformDirection(Vector3.right) * 6;
        factTiles.SetTransform(obj.transform.position, obj.transform.rotation);
        UnityEngine.Object.Destroy(obj);
    }

    /// <summary>
    /// Keeps the reticle's target on the parent; does nothing until a reticle exists.
    /// </summary>
    public void DoPostRenderFrame()
    {
        if (reticle != null)
        {
            reticle.UpdateTarget(parent.position);
            reticle.DoPostRenderFrame();
        }
    }
}
