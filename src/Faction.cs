/// <summary>
/// Four named values, provenance through astrel, numbered 0 to 3.
/// </summary>
public enum Faction {
	provenance,
	providence,
	rebels,
	astrel
}
