/// <summary>
/// How wide a gate is under the fence, Wide the easiest. The int value goes into seeds.
/// </summary>
public enum Tolerance {Wide, Medium, Narrow}
