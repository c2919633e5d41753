/// <summary>
/// Marker states; their order is the index into MinimapElement's sprite array.
/// </summary>
public enum MinimapElementStatus { Normal, Danger, Destroyed }
