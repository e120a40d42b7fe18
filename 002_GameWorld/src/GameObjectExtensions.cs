/*
 * Puts an object and every descendant, inactive ones included, on one layer;
 * GetComponentsInChildren also returns the root's own Transform.
 */
using UnityEngine;

public static class GameObjectExtensions
{
   private static double renameTime;
   
   public static void SetLayerRecursively(this GameObject go, int layerNumber)
   {
      foreach (Transform trans in go.GetComponentsInChildren<Transform>(true))
      {
         trans.gameObject.layer = layerNumber;
      }
   }
}
