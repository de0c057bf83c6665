/// <summary>
/// The UI languages; Lang.Selected holds the current one, EN by default.
/// </summary>
public enum Language { EN, RU }
