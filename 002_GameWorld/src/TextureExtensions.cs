/*
 * Editor-only helper that reimports a texture asset as a Default-type texture with the given
 * readability.
 */
using UnityEngine;
using UnityEditor;
 
public static class TextureExtensions
{
    public static void SetTextureImporterFormat(Texture2D texture, bool isReadable)
    {
        if (null == texture) return;
 
        string assetPath = AssetDatabase.GetAssetPath(texture);
        var tImporter = AssetImporter.GetAtPath(assetPath) as TextureImporter;
        // A null texture, or a path with no TextureImporter, changes nothing.
        if (tImporter != null)
        {
            tImporter.textureType = TextureImporterType.Default;
 
            tImporter.isReadable = isReadable;
 
            AssetDatabase.ImportAsset(assetPath);
            AssetDatabase.Refresh();
        }
    }
}
