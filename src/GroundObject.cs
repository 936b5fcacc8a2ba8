/*
 * Holds a ground piece's end point and renderers for other components to read.
 */
using UnityEngine;

public class GroundObject : MonoBehaviour {
	public Transform end;
	public Renderer[] currentRenderers;
}
