/// <summary>
/// The two currencies in which items are priced and awards pay their prizes.
/// </summary>
public enum Currency { Bucks, Crystals }
