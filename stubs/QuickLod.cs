// Stand-in for the QuickLod plug-in: swaps an object's level-of-detail children by the main
// camera's distance.
using UnityEngine;

namespace QuickLod
{
	public class LodObjectReplacement : MonoBehaviour
	{
		[System.Serializable]
		public class LodEntry
		{
			public GameObject Lod;
			/// <summary>The level is used up to this camera distance.</summary>
			public float Distance;
		}

		public LodEntry[] Lods;

		/// <summary>The active level, or -1 when the camera is past the last level's distance (all off).</summary>
		public int CurrentLodLevel;

		bool applied;

		void Update()
		{
			Transform cam = MainCamera();
			if (cam == null || Lods == null)
				return;
			float distance = Vector3.Distance(cam.position, transform.position);
			int level = -1;
			for (int i = 0; i < Lods.Length; i++)
			{
				if (Lods[i].Distance >= distance)
				{
					level = i;
					break;
				}
			}
			if (applied && level == CurrentLodLevel)
				return;
			// The level is set before the objects switch, so their OnEnable/OnDisable read the new one.
			CurrentLodLevel = level;
			applied = true;
			for (int i = 0; i < Lods.Length; i++)
			{
				if (Lods[i].Lod != null && i != level)
					Lods[i].Lod.SetActive(false);
			}
			if (level >= 0 && Lods[level].Lod != null)
				Lods[level].Lod.SetActive(true);
		}

		static Transform MainCamera()
		{
			Camera cam = Camera.main;
			return cam != null ? cam.transform : null;
		}
	}
}
