/// <summary>
/// Names no values, so default(ShipType) is the unnamed value 0.
/// </summary>
public enum ShipType {
}
