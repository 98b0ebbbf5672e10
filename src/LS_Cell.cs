/*
 * Level set for the cell: each public override forwards to a protected underscore method that
 * reads the two bundles stored by the constructor. Setup places LM_Global.scratch at the
 * scratchStart pose and reports done on its first call. Activation toggles cellMesh with its
 * children, and the transition queries and end anchor return the same false and null as the base.
 */
using UnityEngine;

class LS_Cell : LS_BaseSet
{
   protected DropBox2_Cell            dropBox;
   protected DropBox2_Dungeon_Common  dropBox_Common;

   public LS_Cell (DropBox2_Cell _dropBox, DropBox2_Dungeon_Common _dropBox_Common)
   {
      _Cell (_dropBox, _dropBox_Common);
   }

   override public bool DoFrame_Setup ()
   {
      return (_DoFrame_Setup ());
   }

   override public void Activate ()
   {
      _Activate ();
   }

   override public void Deactivate ()
   {
      _Deactivate ();
   }

   override public void DoFrame ()
   {
      _DoFrame ();
   }

   override public bool CanDeactivatePreviousSet ()
   {
      return (_CanDeactivatePreviousSet ());
   }

   override public bool ShouldActivateNextSet ()
   {
      return (_ShouldActivateNextSet ());
   }

   override public GameObject GetEndAnchor ()
   {
      return (_GetEndAnchor ());
   }

   //---------------------------------------------------------------------------

   protected void _Cell (DropBox2_Cell _dropBox, DropBox2_Dungeon_Common _dropBox_Common)
   {
      dropBox        = _dropBox;
      dropBox_Common = _dropBox_Common;
   }

   protected bool _DoFrame_Setup ()
   {
      // No null checks here; DropBox2_Cell.AssertAllAssets is what reports whether scratchStart
      // and cellMesh are set.
      LM_Global.scratch.SetPosition (dropBox.scratchStart.transform.position);
      LM_Global.scratch.SetRotation (dropBox.scratchStart.transform.rotation);

      return (true);
   }

   protected void _Activate ()
   {
      // Sets the active state of cellMesh and every child beneath it.
      dropBox.cellMesh.SetActiveRecursively (true);
   }

   protected void _Deactivate ()
   {
      dropBox.cellMesh.SetActiveRecursively (false);
   }

   protected void _DoFrame ()
   {
   }

   protected bool _CanDeactivatePreviousSet ()
   {
      return (false);
   }

   protected bool _ShouldActivateNextSet ()
   {
      return (false);
   }

   protected GameObject _GetEndAnchor ()
   {
      return (null);
   }
}
