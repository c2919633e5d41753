/// <summary>
/// Kinds of ship system; Game makes systems 2 to 4 Shields.
/// </summary>
public enum SystemType { Weapons, Shields }
