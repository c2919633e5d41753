/// <summary>
/// Kinds of repair part; Game creates one of each by casting 0 and 1.
/// </summary>
public enum PartType { Circuit, PowerCell }
