using UnityEngine;
#if UNITY_EDITOR
using System.IO;
using UnityEditor;
#endif

public class TextureAssetToPNGConverter : MonoBehaviour {
   public Texture2D texture2D;
   public bool convert;
   public Vector2 pixelsScaleOffset;

   void OnValidate() {
#if UNITY_EDITOR
      if (!convert) return;
      convert = false;
      
      var source = texture2D ? texture2D : Selection.activeObject as Texture2D;
      var pixels = source.GetPixels();

      var newTex =
         new Texture2D((int) (source.width * pixelsScaleOffset.x),
            (int) (source.height * pixelsScaleOffset.y));
      newTex.SetPixels(pixels);
      
      File.WriteAllBytes("C:/Users/devuser/Documents/TESTFORTECH/Assets/Project/Textures/Props/ost.png", newTex.EncodeToPNG());
#endif
   }
}
