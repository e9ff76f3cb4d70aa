using UnityEngine;

/// <summary>
/// A cover path. ToCover hands the one on its Spline1 child to the player; nothing moves along it.
/// </summary>
public class BezierSpline : MonoBehaviour
{
}
