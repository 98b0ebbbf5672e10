/*
 * Wraps the player character object. The first DoFrame that finds the GAME bundle takes the object
 * from it, adds a CharacterController and a light, sets its start pose and leaves it inactive
 * until Activate is called. On each later DoFrame, while the object is active, it turns from mouse
 * X plus eased keyboard input and moves from the horizontal and vertical axes through the
 * controller. It also steps a fade toward a target alpha, which shaders read through the global
 * _ScratchAlphaFac. Until the object is found, the getters return zero or identity values and the
 * setters and activation calls do nothing.
 */
using UnityEngine;

public class L1_Scratch
{
       protected GameObject scratchGameObject;
       protected CharacterController characterController;
       protected Animation animation;
       /// <summary>
       /// Renderer bounds of the named root child, captured once when the object is first found.
       /// GetBounds returns this snapshot, not a live value.
       /// </summary>
       protected Bounds bounds;
       /// <summary>
       /// Movement is applied only while this is 0, and nothing in this class sets it to anything
       /// else.
       /// </summary>
       protected int jumpState;
       /// <summary>
       /// Current fade level from 0 to 1, pushed to shaders while a fade runs; any value below 1
       /// counts as transparent.
       /// </summary>
       protected float alpha;
       protected float targetAlpha;
       /// <summary>
       /// _GoTransparent sets this and clears goOpaque, and _GoOpaque does the reverse. DoFrame
       /// clears each flag when its end value is reached.
       /// </summary>
       protected bool goTransparent;
       protected bool goOpaque;
       /// <summary>
       /// Keyboard turn input, eased each frame toward +2, -2 or 0.
       /// </summary>
       protected float keyboardInputForRotation;
       /// <summary>
       /// Last frame's combined turn input, averaged with the current one to smooth the rotation.
       /// </summary>
       protected float inputAxisMouseXPrev;
		/// <summary>
		/// Point light parented to the character; RemoveAllLights keeps it to at most one.
		/// </summary>
		protected GameObject pointLight1;

       /// <summary>
       /// Speeds in units per second. The slow sideways speed and walkSpeed replace the fast ones
       /// while left shift is held.
       /// </summary>
       protected float sideSlowSpeed				= 2.0f;
       protected float sideFastSpeed				= 5.0f;
       protected float walkSpeed					= 3.0f;
       protected float runSpeed					= 10.0f;
       protected float gravity						= 9.81f;

       public L1_Scratch()
       {
              _L1_Scratch();
       }																// end L1_Scratch()

       // public methods                                                       				  */
       public void Activate()
       {
              _Activate();
       }																// end Activate()

       public void Deactivate()
       {
              _Deactivate();
       }																// end Deactivate()

       public bool IsActive()
       {
              return _IsActive();
       }																// end IsActive()

       public bool IsReadyForActivation()
       {
              return _IsReadyForActivation();
       }																// end IsReadyForActivation()

       public Vector3 GetPosition()
       {
              return _GetPosition();
       }																// end GetPosition()

       public Quaternion GetRotation()
       {
              return _GetRotation();
       }

       public void SetPosition(Vector3 position)
       {
              _SetPosition(position);
       }																// end SetPosition()

       public void SetRotation(Quaternion rotation)
       {
              _SetRotation(rotation);
       }																// end SetRotation()

       public Bounds GetBounds()
       {
              return bounds;
       }																// end GetBounds()

       public bool IsTransparent()
       {
              return (alpha < 1.0f);
       }																// end IsTransparent()

       public void GoTransparent()
       {
              _GoTransparent(0.0f);
       }																// end GoTransparent()

       /// <summary>
       /// A target above the current alpha makes the next frame jump straight up to that target,
       /// because the alpha &lt;= targetAlpha test passes at once.
       /// </summary>
       public void GoTransparent(float _targetAlpha)
       {
              _GoTransparent(_targetAlpha);
       }																// end GoTransparent()

       public void GoOpaque()
       {
              _GoOpaque();
       }

       public void OnePointLightFromAbove()
       {
              _OnePointLightFromAbove();
       }

       public void DoFrame()
       {
              _DoFrame();
       }																// end DoFrame()

       // protected methods                                                       			  */
       protected void _L1_Scratch()
       {
              scratchGameObject = null;
              animation = null;
              jumpState = 0;
              // Starts fully opaque, which matches the shader value set when the object is found.
              alpha = 1.0f;
              goTransparent = false;
              goOpaque = false;
				pointLight1 = null;
       }																// end _L1_Scratch()

       protected void _Activate()
       {
              // Activation before the object is fetched is ignored, so callers check
              // IsReadyForActivation first.
              if(scratchGameObject == null)					return;
              scratchGameObject.SetActiveRecursively(true);
              // Plays the idle clip, which loops because DoFrame set the wrap mode to Loop.
              animation.Play("idle");
       }																// end _Activate()

       protected void _Deactivate()
       {
              if(scratchGameObject == null)					return;
              scratchGameObject.SetActiveRecursively(false);
       }																// end _Deactivate()

       protected bool _IsActive()
       {
              if(scratchGameObject == null)					return false;
              return scratchGameObject.active;
       }																// end _IsActive()

       protected bool _IsReadyForActivation()
       {
              if(scratchGameObject == null)					return false;
              // Ready means only that the object has been fetched; it says nothing about whether
              // it is active.
              return true;
       }																// end _IsReadyForActivation()

       protected Vector3 _GetPosition()
       {
              if(scratchGameObject == null)					return Vector3.zero;
              return scratchGameObject.transform.position;
       }																// end GetPosition()

       protected Quaternion _GetRotation()
       {
              if(scratchGameObject == null)					return Quaternion.identity;
              return scratchGameObject.transform.rotation;
       }

       protected void _SetPosition(Vector3 position)
       {
              if(scratchGameObject == null)					return;
              scratchGameObject.transform.position = position;
       }																// end SetPosition()

       protected void _SetRotation(Quaternion rotation)
       {
              if(scratchGameObject == null)					return;
              scratchGameObject.transform.rotation = rotation;

       }																// end SetRotation()

       protected Bounds _GetBounds()
       {
              // Returns empty bounds at the origin unless the object itself has a MeshRenderer.
              Bounds bounds = new Bounds(Vector3.zero, Vector3.zero);
              if(scratchGameObject != null)
              {
                     MeshRenderer meshRenderer = (MeshRenderer)scratchGameObject.GetComponent(typeof(MeshRenderer));
                     if(meshRenderer != null)
                     {
                            bounds = meshRenderer.bounds;
                     }
              }

              return bounds;
       }																// end GetBounds()

       protected void _GoTransparent(float _targetAlpha)
       {
              // Only sets flags; DoFrame runs the fade at 2 alpha per second, so going from 1 to 0
              // takes half a second.
              targetAlpha = _targetAlpha;
              goTransparent = true;
              goOpaque = false;
       }																// end GoTransparent()

       protected void _GoOpaque()
       {
              goTransparent = false;
              // Fading up always ends at 1, whatever target the last fade down used.
              goOpaque = true;
       }																// end GoOpaque()

       protected void RemoveAllLights()
       {
              if(pointLight1 != null) GameObject.Destroy(pointLight1);
              // The reference is dropped at once, so the next light can replace it.
              pointLight1 = null;
       }																// end RemoveAllLights()

       protected void _OnePointLightFromAbove()
       {
              if(scratchGameObject == null)					return;

              // Drops any earlier light first, so repeated calls still leave a single light.
              RemoveAllLights();

              // point light (tracks scratch)                                                        */
              pointLight1 = new GameObject();
              Light	l1 = (Light) pointLight1.AddComponent(typeof(Light));
              (l1).type = LightType.Point;
              // The light follows the character, sitting 5 units above its origin in local space.
              pointLight1.transform.parent = scratchGameObject.transform;
              pointLight1.transform.localPosition = Vector3.up * 5;

              // if scratchGameObject is not active, then don't activate these temp lights
              if(!scratchGameObject.active)
              {
                     pointLight1.active = false;
              }
       }																// end _OnePointLightFromAbove()

       protected void _DoFrame()
       {
              // The object is looked up every frame until the GAME bundle yields it; until then
              // DoFrame does nothing else.
              if(scratchGameObject == null)
              {
                     DropBox1_Game d1_game;

                     d1_game  = (DropBox1_Game)LM_AssetBundleList.GetAssetBundleRef(LM_AssetBundleList.AssetBundleEnum.GAME);

                     if(d1_game != null)
                     {
                            scratchGameObject   = d1_game.scratch;

                            // The controller is added only once, because this branch runs only
                            // while scratchGameObject is null.
                            characterController = (CharacterController)	scratchGameObject.AddComponent(typeof(CharacterController));
                            animation           = (Animation)           	scratchGameObject.GetComponent(typeof(Animation));

                            // Looks the child up by path and reads its renderer; the call depends
                            // on that child and renderer existing.
                            bounds              = scratchGameObject.transform.FindChild("R01:globalMover/R01:mover/R01:root").renderer.bounds;

                            Shader.SetGlobalFloat("_ScratchAlphaFac", 1.0f);

                            // mock mobo scratch                                                                                   */
                            scratchGameObject.transform.position = Vector3.zero;
                            scratchGameObject.transform.rotation = Quaternion.identity;

                            characterController.radius = 0.8f;
                            characterController.height = 3.0f;
                            characterController.center = new Vector3(0.0f, 1.5f, 0.0f);

                            animation.wrapMode = WrapMode.Loop;

                            // The light is created while the object is still active. The recursive
                            // deactivation below then switches it off along with the rest.
                            OnePointLightFromAbove();

                            // mock mobo deactivates scratch at start up                                                           */
                            scratchGameObject.SetActiveRecursively(false);
                     }
                     else
                     {
                            return;
                     }
              }
              // While the object is inactive there is no turning, moving or fading; pending fade
              // flags wait until it is reactivated.
              if(!scratchGameObject.active)									return;

              // determining scratch's rotation                                                               */

              // smoothing out the input increasing sensitivity                                               */
              float inputAxisMouseX = LM_InputManager.GetAxis_MouseX();
              // The ease factor is deltaTime times 20, about 0.33 at 60 fps, so each frame covers
              // a third of the remaining gap. At 20 fps or slower it reaches 1, and Mathf.Lerp
              // clamps it, so the value jumps straight to its target.
              float SENS = 2; float lerp = Time.deltaTime*20;
              bool pressed_e = (LM_InputManager.GetKey("e") || LM_InputManager.GetKey("Right"));
              bool pressed_q = (LM_InputManager.GetKey("q") || LM_InputManager.GetKey("Left"));
              if(pressed_e)
                     keyboardInputForRotation = Mathf.Lerp(keyboardInputForRotation,  SENS,lerp);
              else if(pressed_q)
                     keyboardInputForRotation = Mathf.Lerp(keyboardInputForRotation, -SENS,lerp);
              else
                     keyboardInputForRotation = Mathf.Lerp(keyboardInputForRotation, 0,lerp);

              // The keyboard value is added to the mouse axis, so both drive one rotation.
              inputAxisMouseX += keyboardInputForRotation;

              // Example: inputs of 2 and then 0 average to 1 on the second frame, so a one-frame
              // spike turns only half as far.
              float avgSensedInputAxisMouseX = (inputAxisMouseX + inputAxisMouseXPrev) /2;
              inputAxisMouseXPrev = inputAxisMouseX;

              // preventing slippage                                                                          */
              float mult = (avgSensedInputAxisMouseX * 1.25f);

              Quaternion deltaRotation = Quaternion.AngleAxis(mult, Vector3.up);
              // Multiplying on the right applies the turn about the object's own up axis.
              scratchGameObject.transform.localRotation *= deltaRotation;

              // determining scratch's position                                                               */
              Vector3 direction = Vector3.zero;
              if(jumpState == 0)
              {
                     float fwdSpeed	= runSpeed;
                     float sideSpeed	= sideFastSpeed;
                     // Holding left shift slows forward speed from 10 to 3 and sideways speed from
                     // 5 to 2.
                     if(LM_InputManager.GetKey(LM_InputManager.KeysEnum.GEINPUT_LSHIFT))
                     {
                            fwdSpeed	= walkSpeed;
                            sideSpeed	= sideSlowSpeed;
                     }

                     float curSpeed		= LM_InputManager.GetAxis_Horizontal();								// horizontal
                     float curCurb		= LM_InputManager.GetAxis_Vertical();								// vertical

                     // Example: smoothDeltaTime 0.02, horizontal axis 1 and sideSpeed 5 move the
                     // character 0.1 units sideways this frame.
                     float deltaX		= Time.smoothDeltaTime * curSpeed * sideSpeed;				// spd
                     float deltaZ		= Time.smoothDeltaTime * curCurb * fwdSpeed;					// frame

                     // TransformDirection turns the local forward and right offset into world
                     // space, so movement follows the facing set above.
                     direction			+= scratchGameObject.transform.TransformDirection(
						Vector3.forward * deltaZ + Vector3.right * deltaX);				// rotate because
                     // Gravity is 9.81 times the squared frame time, a small drop each frame: at
                     // 0.02 s it is about 0.004 units.
                     direction.y			-= (gravity * Time.smoothDeltaTime * Time.smoothDeltaTime);	// of gravity
                     // The move goes through the CharacterController, so it resolves collisions
                     // for this move.
                     characterController.Move(direction);							// new scratch pos
              }

              // scratch visibility                                                                       */
              if(goTransparent)
              {
                     // Fades at 2 alpha per second and clamps at the target, so the value never
                     // passes it.
                     alpha -= Time.deltaTime*2.0f;
                     if(alpha <= targetAlpha)
                     {
                            alpha = targetAlpha;
                            goTransparent = false;
                     }
                     // The shader value changes only while a fade runs; at other times shaders
                     // keep the last value.
                     Shader.SetGlobalFloat("_ScratchAlphaFac", alpha);
              }
              if(goOpaque)
              {
                     alpha += Time.deltaTime*2.0f;
                     if(alpha >= 1.0f)
                     {
                            alpha = 1.0f;
                            goOpaque = false;
                     }
                     Shader.SetGlobalFloat("_ScratchAlphaFac", alpha);
              }
       }																// end _DoFrame()

}																// end class L1_Scratch
