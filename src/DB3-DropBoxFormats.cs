/*
 * Declares nine serializable asset bundles deriving from DropBox0_Base, each holding a single
 * torch reference and paired with a MonoBehaviour wrapper whose only field holds one instance. No
 * bundle here requires anything: every AssertAllAssets returns true, and every deactivate and
 * destroy override is empty. Whatever calls these methods therefore gets no effect beyond the true
 * result.
 */
using System;
using UnityEngine;

[Serializable]
class DropBox3_DigDug : DropBox0_Base
{
   /// <summary>
   /// Never checked: AssertAllAssets passes whether or not torch is assigned.
   /// </summary>
   public GameObject torch;

   public DropBox3_DigDug ()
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
/// The serializable field lets a component in the scene carry the bundle; the wrapper itself has no
/// behaviour.
/// </summary>
class DropBox3_DigDug_Mono : MonoBehaviour
{   
   public DropBox3_DigDug        dropBox;
}



[Serializable]
class DropBox3_DodgeBall : DropBox0_Base
{
   public GameObject torch;

   public DropBox3_DodgeBall ()
   {
   }

   override public bool AssertAllAssets ()
   {
      return (true);
   }


   /// <summary>
   /// Empty, like every DeactivateGameObjects in this file, so calling it leaves any assigned torch
   /// in its current state.
   /// </summary>
   override public void DeactivateGameObjects ()
   {
   }

   override public void DestroyAllAssets ()
   {
   }
}


class DropBox3_DodgeBall_Mono : MonoBehaviour
{   
   public DropBox3_DodgeBall        dropBox;
}



[Serializable]
class DropBox3_EndGame : DropBox0_Base
{
   public GameObject torch;

   public DropBox3_EndGame ()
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


class DropBox3_EndGame_Mono : MonoBehaviour
{   
   public DropBox3_EndGame        dropBox;
}



[Serializable]
class DropBox3_Lab : DropBox0_Base
{
   public GameObject torch;

   public DropBox3_Lab ()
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


class DropBox3_Lab_Mono : MonoBehaviour
{   
   public DropBox3_Lab        dropBox;
}



[Serializable]
class DropBox3_Lobby : DropBox0_Base
{
   /// <summary>
   /// Same torch-only layout as the other bundles; adding a required field means adding a null test
   /// to AssertAllAssets, which returns true in every case.
   /// </summary>
   public GameObject torch;

   public DropBox3_Lobby ()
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


class DropBox3_Lobby_Mono : MonoBehaviour
{   
   public DropBox3_Lobby        dropBox;
}



[Serializable]
class DropBox3_Recycler : DropBox0_Base
{
   public GameObject torch;

   public DropBox3_Recycler ()
   {
   }

   override public bool AssertAllAssets ()
   {
      return (true);
   }


   override public void DeactivateGameObjects ()
   {
   }

   /// <summary>
   /// Empty, so calling it does not release the torch object.
   /// </summary>
   override public void DestroyAllAssets ()
   {
   }
}


class DropBox3_Recycler_Mono : MonoBehaviour
{   
   public DropBox3_Recycler        dropBox;
}



[Serializable]
class DropBox3_Stomach : DropBox0_Base
{
   public GameObject torch;

   public DropBox3_Stomach ()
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


class DropBox3_Stomach_Mono : MonoBehaviour
{   
   public DropBox3_Stomach        dropBox;
}



[Serializable]
class DropBox3_Tron : DropBox0_Base
{
   public GameObject torch;

   public DropBox3_Tron ()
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


class DropBox3_Tron_Mono : MonoBehaviour
{   
   public DropBox3_Tron        dropBox;
}



[Serializable]
class DropBox3_WhackAMole : DropBox0_Base
{
   public GameObject torch;

   public DropBox3_WhackAMole ()
   {
   }

   override public bool AssertAllAssets ()
   {
      // Returns true in every case, as every bundle in this file does.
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
/// Last wrapper in the file; like the others, it only holds a bundle instance.
/// </summary>
class DropBox3_WhackAMole_Mono : MonoBehaviour
{   
   public DropBox3_WhackAMole        dropBox;
}
