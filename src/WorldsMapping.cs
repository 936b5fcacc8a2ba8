using UnityEngine;

public class WorldsMapping : MonoBehaviour {

	[System.Serializable]
	public class Destinations {
		public int[] ids;
	}

	// For each world, the ids of the worlds that its doors lead to.
	public Destinations[] worlds;

	public int[] getIds(int worldIndex){
		return worlds[worldIndex % worlds.Length].ids;
	}
}
