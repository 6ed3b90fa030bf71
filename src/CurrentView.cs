/// <summary>
/// Three named values, ships through shipComponents, numbered 0 to 2.
/// </summary>
public enum CurrentView {
	ships,
	components,
	shipComponents
}
