// A stand-in for the sprite package's PackedSprite: it keeps the colour it is given and has no
// picture (blank placeholder art).
using UnityEngine;

public class PackedSprite : MonoBehaviour {
	public Color color = Color.white;

	public void SetColor(Color c) { color = c; }
}
