/// <summary>
/// Order of wheel sizes along the pack. The int value goes into seeds, so the order is fixed.
/// </summary>
public enum WheelScaleAscension {Ascending, Descending, Random}
