using UnityEngine;

namespace GameWorld.Islands
{
	/// <summary>
	/// Host of the islands: its direct children are its contents, each keyed by its index as a
	/// string.
	/// </summary>
	public class Islands : MonoBehaviour
	{
		public int Count => transform.childCount;

		/// <summary>
		/// Index of the content that holds unit; -1 when unit is not below this host.
		/// </summary>
		public int GetIndex(Component unit)
		{
			var content = unit.transform;
			while (content != null && content.parent != transform)
				content = content.parent;

			for (var i = 0; i < Count; i++)
				if (transform.GetChild(i) == content)
					return i;

			return -1;
		}

		/// <summary>
		/// The first T in the content keyed key.
		/// </summary>
		public bool TryGetContent<T>(string key, out T content) where T : Component
		{
			content = int.TryParse(key, out var index) && index >= 0 && index < Count ? transform.GetChild(index).GetComponentInChildren<T>() : null;
			return content != null;
		}

		/// <summary>
		/// Adds a copy of prefab as the last content, at the prefab's own local place.
		/// </summary>
		public T Add<T>(T prefab) where T : Component => Instantiate(prefab, transform);
	}
}
