// L1_PostgameSplash

/**

The L1_PostgameSplash class is used at the end of the
Game_05_Game TimeAttack game to display splash screens
on top of the solid white background HUD.

It is called once per frame and returns 1 when everything
has finished.

**/

using UnityEngine;

/// <summary>
/// Runs the postgame sequence as a step counter: two image splashes, then credit pages 1 through 7,
/// and it reports 1 once all of them finish or a key is pressed.
/// </summary>
internal class L1_PostgameSplash
{
   // members
   protected int mode;
   
   /// <summary>
   /// At most one of these two helpers is in use at a time. Each is created lazily on the first
   /// frame of its step and set back to null when the step ends, so the next step builds a fresh
   /// one.
   /// </summary>
   protected PostgameSplashTexture splashIt;
   protected PostgameCreditText textIt;

   // constructor
   public L1_PostgameSplash()
   {
      _L1_PostgameSplash();
   }
   
   // callable routines
   public int DoFrame() { return _DoFrame(); }
   
   // local routines
   protected void _L1_PostgameSplash()
   {
      mode = 0;
      
      splashIt = null;
      textIt = null;
   }
   
   protected int _DoFrame()
   {
      // pave over everything with a white background
      
      LM_HUDManager.DoSolidScreen( Color.white );

      // Any key ends the whole sequence at once, whatever the current step.
      if ( LM_InputManager.GetAnyKeyDown() )
      {
         return 1;
      }
      
      // mode and return value are separate variables to make it easier
      // later on when i add in funding mode etc.
      
      if ( mode == 0 )
      {
         // The splash asset is fetched every frame of this step, but it is only used when the
         // helper is first created.
         DropBox1_Splash hdSplash = (DropBox1_Splash)LM_AssetBundleList.GetAssetBundleRef( LM_AssetBundleList.AssetBundleEnum.SPLASH );
      
         if ( splashIt == null )
         {
            LU_SmartTexture tempSurface = new LU_SmartTexture( hdSplash.splash_Exit );
            
            // LU_SmartTexture supplies the outer texture size and the inner image size that are
            // passed on to the splash helper.
            splashIt = new PostgameSplashTexture( tempSurface.outerWid, tempSurface.outerHgt, tempSurface.innerWid, tempSurface.innerHgt, tempSurface.texture );
         }
            
         float waitTime = 3.0f;
         
         int temp = splashIt.DoFrame( waitTime );
         
         if ( temp == 1 )
         {
            splashIt = null;
            mode++;
         }
         
         // The splash steps return here, so the next step starts on the following frame.
         return 0;   // definitely not done
      }
      else if ( mode == 1 )
      {
         DropBox1_Splash hdSplash = (DropBox1_Splash)LM_AssetBundleList.GetAssetBundleRef( LM_AssetBundleList.AssetBundleEnum.SPLASH );

         if ( splashIt == null )
         {
            // This splash uses a fixed 512×256 size for both outer and inner, so the whole texture
            // is drawn.
            splashIt = new PostgameSplashTexture( 512, 256, 512, 256, hdSplash.splash_DorveRix );
         }
            
         float waitTime = 3.0f;
         
         int temp = splashIt.DoFrame( waitTime );
         
         if ( temp == 1 )
         {
            splashIt = null;
            mode++;
         }
      
         return 0;   // definitely not done
      }
      else if ( mode == 2 )
      {
         if ( textIt == null )
         {
            textIt = new PostgameCreditText( 1 );
         }
         
         int temp = textIt.DoFrame();
         
         if ( temp == 1 )
         {
            textIt = null;
            mode++;
         }
      }
      // The credit steps use plain if and not else if, so when one page finishes, the next page is
      // created and drawn in the same frame.
      if ( mode == 3 )
      {
         if ( textIt == null )
         {
            textIt = new PostgameCreditText( 2 );
         }
         
         int temp = textIt.DoFrame();
         
         if ( temp == 1 )
         {
            textIt = null;
            mode++;
         }
      }
      if ( mode == 4 )
      {
         if ( textIt == null )
         {
            textIt = new PostgameCreditText( 3 );
         }
         
         int temp = textIt.DoFrame();
         
         if ( temp == 1 )
         {
            textIt = null;
            mode++;
         }
      }
      if ( mode == 5 )
      {
         if ( textIt == null )
         {
            textIt = new PostgameCreditText( 4 );
         }
         
         int temp = textIt.DoFrame();
         
         if ( temp == 1 )
         {
            textIt = null;
            mode++;
         }
      }
      if ( mode == 6 )
      {
         if ( textIt == null )
         {
            textIt = new PostgameCreditText( 5 );
         }
         
         int temp = textIt.DoFrame();
         
         if ( temp == 1 )
         {
            textIt = null;
            mode++;
         }
      }
      if ( mode == 7 )
      {
         if ( textIt == null )
         {
            textIt = new PostgameCreditText( 6 );
         }
         
         int temp = textIt.DoFrame();
         
         if ( temp == 1 )
         {
            textIt = null;
            mode++;
         }
      }
      if ( mode == 8 )
      {
         if ( textIt == null )
         {
            textIt = new PostgameCreditText( 7 );
         }
         
         int temp = textIt.DoFrame();
         
         if ( temp == 1 )
         {
            textIt = null;
            mode++;
         }
      }
      // Step 9 is reached only after credit page 7 finishes; every later call returns 1.
      if ( mode == 9 )
      {
         return 1;
      }

      return 0;   // not done yet
   }
}

/// <summary>
/// Draws one centred texture that fades in over 0.75 s, holds for the given time, then fades out
/// over 0.75 s; with a 3 s hold the whole run takes about 4.5 s.
/// </summary>
class PostgameSplashTexture
{
   // members
   protected int mode;
   /// <summary>
   /// Reset at each phase change, so each phase measures time from its own start.
   /// </summary>
   protected float startTime;

   protected int outerWid;
   protected int outerHgt;
   protected int innerWid;
   protected int innerHgt;
   protected Texture2D texture;

   // constructor
   public PostgameSplashTexture( int _outerWid, int _outerHgt, int _innerWid, int _innerHgt, Texture2D _texture )
   {
      outerWid = _outerWid;
      outerHgt = _outerHgt;
      innerWid = _innerWid;
      innerHgt = _innerHgt;
      texture = _texture;

      mode = 0;

      startTime = Time.time;
   }

   /// <summary>
   /// Phases: 0 fade in, 1 hold, 2 fade out, 3 done, which returns 1. The phase changes on the
   /// frame after it completes, so there is a one-frame step between phases.
   /// </summary>
   public int DoFrame( float hangTime )
   {
      // pave over everything with a white background

      LM_HUDManager.DoSolidScreen( Color.white );

      // draw from white to full color

      if ( mode == 0 )
      {
         // At 0.375 s the value is 0.5. Clamping to 1.0 lets the exact equality check below
         // succeed.
         float temp = ( Time.time - startTime ) / 0.75f;

         if ( temp < 0.0f )
            temp = 0.0f;
         if ( temp > 1.0f )
            temp = 1.0f;

         DrawTexture( temp );

         if ( temp == 1.0f )
         {
            startTime = Time.time;

            mode++;
         }
      }
      else if ( mode == 1 )
      {
         DrawTexture( 1.0f );

         // hang

         if ( Time.time - startTime > hangTime )
         {
            startTime = Time.time;

            mode++;
         }
      }
      else if ( mode == 2 )
      {
         float temp = ( Time.time - startTime ) / 0.75f;

         if ( temp < 0.0f )
            temp = 0.0f;
         if ( temp > 1.0f )
            temp = 1.0f;

         // Alpha runs from 1 down to 0; after 0.75 s it reaches 0 and the phase advances.
         DrawTexture( 1.0f - temp );

         if ( temp == 1.0f )
         {
            mode++;
         }
      }
      else if ( mode == 3 )
      {
         return 1;
      }

      return 0;
   }

   /// <summary>
   /// Draws the inner size centred on the screen. For a 1024×768 screen and a 512×256 image, x =
   /// 256 and y = 256; the int cast rounds toward zero, to whole pixels.
   /// </summary>
   protected void DrawTexture( float alpha )
   {
      float wid = innerWid;
      float hgt = innerHgt;

      int iWid = Screen.width;
      int iHgt = Screen.height;

      float x = (int)( (iWid - wid) / 2 );
      float y = (int)( (iHgt - hgt) / 2 );

      float tx = 0.0f;
      float ty = 0.0f;

      // Texture coordinates start at 0,0 and span inner/outer of the texture, so a 400-wide image
      // inside a 512-wide texture uses 0.78125 of its width.
      float tw = (float)innerWid/(float)outerWid;
      float th = (float)innerHgt/(float)outerHgt;

      LM_HUDManager.DoTexture( x, y, wid, hgt, tx, ty, tw, th, texture, alpha, (Color.white) );
   }
}
