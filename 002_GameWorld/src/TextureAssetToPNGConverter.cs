using UnityEngine;
#if UNITY_EDITOR
using System.IO;
using UnityEditor;
#endif

public class TextureAssetToPNGConverter : MonoBehaviour {
   public Texture2D texture2D;
   public bool convert;
   public Vector2 pixelsScaleOffset = new Vector2(1f, 1f);

   void OnValidate() {
#if UNITY_EDITOR
      if (!convert) return;
      convert = false;
      
      var source = texture2D ? texture2D : Selection.activeObject as Texture2D;
      var newTex =
         new Texture2D((int) (source.width * pixelsScaleOffset.x),
            (int) (source.height * pixelsScaleOffset.y));
      var pixels = new Color[newTex.width * newTex.height];
      for (var i = 0; i < pixels.Length; i++)
         pixels[i] = source.GetPixelBilinear((i % newTex.width + 0.5f) / newTex.width, (i / newTex.width + 0.5f) / newTex.height);
      newTex.SetPixels(pixels);
      
      File.WriteAllBytes("C:/Users/devuser/Documents/TESTFORTECH/Assets/Project/Textures/Props/ost.png", newTex.EncodeToPNG());
#endif
   }
}
