/*
 * Holds serializable bundles of asset references, each deriving from DropBox0_Base and paired with
 * a MonoBehaviour whose only field is that bundle, so a scene object can carry it. Each
 * AssertAllAssets override returns false at the first required reference that is unset and true
 * otherwise. The deactivate and destroy overrides are all empty here.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

[Serializable]
class DropBox1_GUI : DropBox0_Base
{
   /// <summary>
   /// Not checked by AssertAllAssets, so the GUI bundle reports ready whether or not this texture
   /// is assigned.
   /// </summary>
   public Texture2D tex1;

   public DropBox1_GUI ()
   {
   }

   override public bool AssertAllAssets ()
   {
      return (true);
   }


   override public void DeactivateGameObjects ()
   {
   }

   override public void DestroyAllAssets ()
   {
   }
}


/// <summary>
/// Carries one GUI bundle as a serialized field so the bundle can live on a scene object; the
/// component has no behaviour of its own.
/// </summary>
class DropBox1_GUI_Mono : MonoBehaviour
{   
   public DropBox1_GUI        dropBox;
}



[Serializable]
class DropBox1_Game : DropBox0_Base
{
   public GameObject scratch;

   public DropBox1_Game ()
   {
   }

   override public bool AssertAllAssets ()
   {
      // scratch is the only reference this bundle requires; a null here makes the whole check
      // fail.
      if (scratch == null) return (false);

      return (true);
   }


   override public void DeactivateGameObjects ()
   {
   }

   override public void DestroyAllAssets ()
   {
   }
}


class DropBox1_Game_Mono : MonoBehaviour
{   
   public DropBox1_Game        dropBox;
}




[Serializable]
class DropBox1_Presplash : DropBox0_Base
{
   public Texture2D bootScreen;
   
   public DropBox1_Presplash ()
   {
   }

   override public bool AssertAllAssets ()
   {
      // Fails only when bootScreen is unset.
      if (bootScreen == null) return (false);

      return (true);
   }


   override public void DeactivateGameObjects ()
   {
   }

   override public void DestroyAllAssets ()
   {
   }
}

class DropBox1_Presplash_Mono : MonoBehaviour
{   
   public DropBox1_Presplash        dropBox;
}


[Serializable]
class DropBox1_Splash : DropBox0_Base
{
   public Texture2D splash_DorveRix;
   public Texture2D splash_TimezAttack;
   public Texture2D splash_TimezAttackFree;
   public Texture2D splash_Exit;
   /// <summary>
   /// Fonts come in pairs: each font texture has a Widths TextAsset beside it, and AssertAllAssets
   /// requires both halves of every pair.
   /// </summary>
   public Texture2D fontTAFull;
   public TextAsset fontTAFullWidths;
   public Texture2D fontTAHalf;
   public TextAsset fontTAHalfWidths;
   public Texture2D fontComicSansB12;
   public TextAsset fontComicSansB12Widths;
   public Texture2D fontArialNB16;
   public TextAsset fontArialNB16Widths;
   public Texture2D fontArialNB24;
   public TextAsset fontArialNB24Widths;
   public Texture2D fontArialNB32;
   public TextAsset fontArialNB32Widths;
   public Texture2D fontArialNB48;
   public TextAsset fontArialNB48Widths;
   public AudioClip music_Shell;

   public DropBox1_Splash ()
   {
   }

   override public bool AssertAllAssets ()
   {
      // Checks stop at the first null, so false does not say which field is missing: with only
      // splash_Exit unset, the fourth test returns false and no font or music field is examined.
      if (splash_DorveRix == null) return (false);
      if (splash_TimezAttack == null) return (false);
      if (splash_TimezAttackFree == null) return (false);
      if (splash_Exit == null) return (false);

      if (fontTAFull == null) return (false);
      if (fontTAFullWidths == null) return (false);

      if (fontTAHalf == null) return (false);
      if (fontTAHalfWidths == null) return (false);

      if (fontComicSansB12 == null) return (false);
      if (fontComicSansB12Widths == null) return (false);

      if (fontArialNB16 == null) return (false);
      if (fontArialNB16Widths == null) return (false);

      if (fontArialNB24 == null) return (false);
      if (fontArialNB24Widths == null) return (false);

      if (fontArialNB32 == null) return (false);
      if (fontArialNB32Widths == null) return (false);

      if (fontArialNB48 == null) return (false);
      if (fontArialNB48Widths == null) return (false);

      // music_Shell is checked last; a bundle missing only this clip still fails.
      if (music_Shell == null) return (false);

      return (true);
   }


   override public void DeactivateGameObjects ()
   {
   }

   override public void DestroyAllAssets ()
   {
   }
}


class DropBox1_Splash_Mono : MonoBehaviour
{   
   public DropBox1_Splash        dropBox;
}      
