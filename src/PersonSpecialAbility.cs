/// <summary>
/// Guest abilities; the scene gives FASTER only to the dancer.
/// </summary>
public enum PersonSpecialAbility {
	NONE,
	FASTER
}
