using System;
using System.IO;
using System.Linq;
using UnityEditor;
using UnityEngine;

/// <summary>
/// Editor-only baker. Each clip in clips becomes one 64x64 block of the position and normal
/// textures, and the blocks are stacked by clip index.
/// </summary>
public class AnimationClipTextureBaker : MonoBehaviour
{
	public string assetsPath = "Assets/Editor/Animations";
	public Shader playShader;
	
	public AnimationClip[] clips;
	
	public Mesh bakedMesh;

	private void Reset()
	{
		playShader = Shader.Find("Unlit/VATAniamtion");
	}

	[ContextMenu("BakingAtlas")]
	private void BakeAtlas()
	{
		// A new Bounds starts at the origin with zero size, so the union always contains the
		// origin.
		var bounds = new Bounds();
		var meshes = GetComponentsInChildren<SkinnedMeshRenderer>().ToList();
		foreach (var m in meshes)
		{
			bounds.Encapsulate(m.bounds);
		}
		// Ordinal name order keeps the renderer order the same on every bake.
		meshes.Sort((skin, skin2) => String.Compare(skin.name, skin2.name, StringComparison.Ordinal));
		foreach (var m in GetComponentsInChildren<MeshRenderer>().OrderBy(meshF => meshF.name))
		{
			bounds.Encapsulate(m.bounds);
		}

		// The height grows with the clip count. For example, 3 clips give a 64x192 texture. Half
		// floats hold the 0..1 normalized values.
		Texture2D positionTexture = new Texture2D(64, 64 * clips.Length, TextureFormat.RGBAHalf, false);
		Texture2D normalTexture = new Texture2D(64, 64 * clips.Length, TextureFormat.RGBAHalf, false);
		positionTexture.wrapMode = TextureWrapMode.Clamp;
		normalTexture.wrapMode = TextureWrapMode.Clamp;

		var animationSavePath = Path.Combine(assetsPath, "Res", name);

		try
		{
			string folderPath = Path.Combine(assetsPath, "Res");
			if (AssetDatabase.IsValidFolder(folderPath) == false)
			{
				AssetDatabase.CreateFolder(assetsPath, "Res");
			}
			AssetDatabase.CreateFolder(folderPath, name);

			AssetDatabase.CreateAsset(normalTexture, animationSavePath + "/Normal" + ".asset");
			AssetDatabase.CreateAsset(positionTexture, animationSavePath + "/Position" + ".asset");
			AssetDatabase.SaveAssets();
		}
		catch (Exception e)
		{
			// Without its folder or assets the bake has nowhere to go.
			Debug.LogException(e);
			return;
		}

		Vector4[] vectorArray = new Vector4[64];
		var vertexCount = meshes.Sum(m => m.sharedMesh.vertexCount);
		// An axis of zero size gives an infinite factor here.
		Vector3 inverseSize = new Vector3(1f / bounds.size.x, 1f / bounds.size.y, 1f / bounds.size.z);
		GetComponent<BoxCollider>().size = bounds.size;

		for (var i = 0; i < clips.Length; i++)
		{
			var clip = clips[i];
			var positionTextureName = "Position_" + i;
			var normalTextureName = "Normal_" + i;

			// This runs only for the first clip, because clearing animationSavePath stops it from
			// running again.
			if (!string.IsNullOrEmpty(animationSavePath))
			{
				AssetDatabase.AddObjectToAsset(positionTexture, animationSavePath + "/Position" + ".asset");
				positionTexture.name = positionTextureName;
				AssetDatabase.AddObjectToAsset(normalTexture, animationSavePath + "/Normal" + ".asset");
				normalTexture.name = normalTextureName;
				animationSavePath = "";
			}

			// The frame count is truncated, but at least one. For example, 1 s at 30 fps gives 30
			// frames, a step of 1/29, and times 0 to clip.length inclusive; one frame is time 0.
			var frames = Math.Max(1, (int) (clip.length * clip.frameRate));
			var percentPerFrame = frames > 1 ? 1f / (frames - 1) : 0f;
			var localTimes = new float[frames];
			for (var j = 0; j < frames; j++)
				localTimes[j] = clip.length * (percentPerFrame * j);

			// Whole 64-pixel rows: the last row of a clip's pixels is padded.
			var rows = (frames * vertexCount + 63) / 64;
			Color[] normalsArray = new Color[64 * rows];
			Color[] positionsArray = new Color[64 * rows];


			for (var f = 0; f < localTimes.Length; f++)
			{
				var localTime = localTimes[f];
				// The root is reset before each sample, so every frame is baked from the same pose
				// origin.
				transform.position = Vector3.zero;
				transform.localScale = Vector3.one;
				transform.rotation = Quaternion.identity;
				clip.SampleAnimation(gameObject, localTime);
				var materials = this.GetComponent<Renderer>().sharedMaterials;

				var offset = 0;
				foreach (var m in meshes)
				{
					transform.localScale = Vector3.one;
					m.BakeMesh(bakedMesh);
					transform.localScale = Vector3.one;

					for (int v = 0; v < bakedMesh.vertexCount; v++)
					{
						// Each renderer writes its own slots, after the vertices of the renderers
						// before it in name order. For bounds centred at the origin with size 2,
						// x = -1 maps to 0 and x = 1 maps to 1. Normals use the same mapping.
						normalsArray[vertexCount * f + offset + v] = (Vector4) Vector3.Scale(bakedMesh.normals[v] + bounds.extents, inverseSize);
						positionsArray[vertexCount * f + offset + v] = (Vector4) Vector3.Scale((bakedMesh.vertices[v]) + bounds.extents, inverseSize);
					}
					offset += bakedMesh.vertexCount;
				}

				// The centre is normalized the same way and copied into all 64 entries.
				Vector3 boundsCenter = Vector3.Scale(bounds.center + bounds.extents, inverseSize);
				for (int j = 0; j < vectorArray.Length; j++)
				{
					vectorArray[j] = boundsCenter;
				}

				var channel = materials[0].passCount;

				foreach (var mat in materials)
				{
					mat.SetTexture(positionTextureName, positionTexture);
					mat.SetTexture(normalTextureName, normalTexture);
					mat.SetVectorArray($"AnimationData_{channel}", vectorArray);
				}
			}


			// The pixels run row by row across the 64-wide block from its bottom row up, vertexCount
			// to a frame. A clip of 4096 pixels fills the block, a smaller one only the rows it needs,
			// and pixels past 4096 are not written.
			positionTexture.SetPixels(0, 64 * i, 64, Math.Min(64, rows), positionsArray);
			normalTexture.SetPixels(0, 64 * i, 64, Math.Min(64, rows), normalsArray);
			positionTexture.Apply(false, true);
			normalTexture.Apply(false, true);
			AssetDatabase.SaveAssets();
		}
	}

	public struct VertInfo
	{
		public Vector3 position;
		public Vector3 normal;
		public Vector3 tangent;
	}
}
