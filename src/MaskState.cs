/// <summary>
/// Mask status; GameEngine treats the first SELECTED mask as current.
/// </summary>
public enum MaskState {
	LOCKED,
	UNLOCKED,
	SELECTED
}
