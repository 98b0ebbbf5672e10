/*
 * Declares serializable asset bundles for the cell, for Dungeon1 to Dungeon5 and for a common
 * dungeon set, each with a MonoBehaviour wrapper that holds one instance. Only DropBox2_Cell
 * requires anything: its check fails unless cellMesh and scratchStart are set, while every other
 * bundle's check returns true. LS_Cell receives a DropBox2_Cell and a DropBox2_Dungeon_Common
 * through its constructor.
 */
using System;
using UnityEngine;

[Serializable]
class DropBox2_Cell : DropBox0_Base
{
   public GameObject cellMesh;
   public GameObject scratchStart;

   public DropBox2_Cell ()
   {
   }

   /// <summary>
   /// Checks cellMesh and scratchStart, which LS_Cell reads during setup.
   /// </summary>
   override public bool AssertAllAssets ()
   {
      // The first null returns false. LS_Cell dereferences both fields with no null checks of its
      // own, reading scratchStart's transform during setup and toggling cellMesh on activation.
      if (cellMesh == null) return (false);
      if (scratchStart == null) return (false);

      return (true);
   }


   override public void DeactivateGameObjects ()
   {
   }

   override public void DestroyAllAssets ()
   {
   }
}


class DropBox2_Cell_Mono : MonoBehaviour
{   
   public DropBox2_Cell        dropBox;
}



[Serializable]
class DropBox2_Dungeon1 : DropBox0_Base
{
   /// <summary>
   /// torch is never checked, so this bundle passes AssertAllAssets even when it is empty; the same
   /// holds for every other Dungeon bundle below.
   /// </summary>
   public GameObject torch;

   public DropBox2_Dungeon1 ()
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


class DropBox2_Dungeon1_Mono : MonoBehaviour
{   
   public DropBox2_Dungeon1        dropBox;
}



[Serializable]
class DropBox2_Dungeon2 : DropBox0_Base
{
   public GameObject torch;

   public DropBox2_Dungeon2 ()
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


class DropBox2_Dungeon2_Mono : MonoBehaviour
{   
   public DropBox2_Dungeon2        dropBox;
}



[Serializable]
class DropBox2_Dungeon3 : DropBox0_Base
{
   public GameObject torch;

   public DropBox2_Dungeon3 ()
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


class DropBox2_Dungeon3_Mono : MonoBehaviour
{   
   public DropBox2_Dungeon3        dropBox;
}



[Serializable]
class DropBox2_Dungeon4 : DropBox0_Base
{
   public GameObject torch;

   public DropBox2_Dungeon4 ()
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


class DropBox2_Dungeon4_Mono : MonoBehaviour
{   
   public DropBox2_Dungeon4        dropBox;
}



[Serializable]
class DropBox2_Dungeon5 : DropBox0_Base
{
   public GameObject torch;

   public DropBox2_Dungeon5 ()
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


class DropBox2_Dungeon5_Mono : MonoBehaviour
{   
   public DropBox2_Dungeon5        dropBox;
}



[Serializable]
class DropBox2_Dungeon_Common : DropBox0_Base
{
   /// <summary>
   /// LS_Cell keeps a reference to this bundle alongside its cell bundle.
   /// </summary>
   public GameObject torch;

   public DropBox2_Dungeon_Common ()
   {
   }

   override public bool AssertAllAssets ()
   {
      // Returns true in every case, so a missing torch cannot stop the common bundle from being
      // accepted.
      return (true);
   }


   override public void DeactivateGameObjects ()
   {
   }

   override public void DestroyAllAssets ()
   {
   }
}


class DropBox2_Dungeon_Common_Mono : MonoBehaviour
{   
   public DropBox2_Dungeon_Common        dropBox;
}
