/// <summary>
/// States a ship system can be in; Ship breaks only Functional ones.
/// </summary>
public enum SystemState { Functional, Broken, Disabled }
