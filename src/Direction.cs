/// <summary>
/// The side of the chain held for a frame, passed to handleHold.
/// </summary>
public enum Direction {
	LEFT,
	RIGHT
}
