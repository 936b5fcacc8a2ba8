/// <summary>
/// Environment phases: not started, in play, and finished.
/// </summary>
public enum EnvState {
	IDLE,
	PLAYING,
	END
}
