/// <summary>
/// Nine values numbered 0 to 8; none is 0, the default.
/// </summary>
public enum PresetColor {
	none,
	gray,
	black,
	translucentBlack,
	salmon,
	green,
	yellow,
	player,
	halfPlayer
}
