/*
 * Base for a level set: every hook does nothing, setup reports false, neither transition query
 * ever fires, and there is no end anchor.
 */
using UnityEngine;

class LS_BaseSet
{
   public LS_BaseSet ()
   {
   }
   
   virtual public bool DoFrame_Setup ()
   {
      return (false);
   }

   virtual public void Activate ()
   {
   }

   virtual public void Deactivate ()
   {
   }

   virtual public void DoFrame ()
   {
   }

   virtual public bool CanDeactivatePreviousSet ()
   {
      return (false);
   }

   virtual public bool ShouldActivateNextSet ()
   {
      return (false);
   }

   virtual public GameObject GetEndAnchor ()
   {
      return (null);
   }
}
