/// <summary>
/// How a cover spline is walked. ToCover hands its mode to the player; nothing reads it.
/// </summary>
public enum SplineMode
{
}
