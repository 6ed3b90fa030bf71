/// <summary>
/// Four named values, right through behind, numbered 0 to 3 in order.
/// </summary>
public enum CombatPreferences {
	right,
	left,
	infront,
	behind
}
