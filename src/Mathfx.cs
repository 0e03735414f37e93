/*
 * Static geometry helpers. They find the point on a line nearest to a given point, in 2D and 3D,
 * either on the infinite line or clamped to the segment between its endpoints, plus a falloff
 * curve over distance.
 */
using UnityEngine;

public class Mathfx
{
    public static Vector3 NearestPoint(Vector3 lineStart, Vector3 lineEnd, Vector3 point)
    {
        Vector3 lineDirection = Vector3.Normalize(lineEnd - lineStart);
        // Because lineDirection is a unit vector, the divisor is 1, so closestPoint is the signed
        // distance along the line from lineStart to the projection of point.
        float closestPoint = Vector3.Dot((point - lineStart), lineDirection) / Vector3.Dot(lineDirection, lineDirection);
        return lineStart + (closestPoint * lineDirection);
    }

    public static Vector2 NearestPoint(Vector2 lineStart, Vector2 lineEnd, Vector2 point)
    {
        Vector2 lineDirection = Normalize(lineEnd - lineStart);
        float closestPoint = Vector2.Dot((point - lineStart), lineDirection) / Vector2.Dot(lineDirection, lineDirection);
        return lineStart + (closestPoint * lineDirection);
    }

    public static Vector3 NearestPointStrict(Vector3 lineStart, Vector3 lineEnd, Vector3 point)
    {
        Vector3 fullDirection = lineEnd - lineStart;
        Vector3 lineDirection = Vector3.Normalize(fullDirection);
        float closestPoint = Vector3.Dot((point - lineStart), lineDirection) / Vector3.Dot(lineDirection, lineDirection);
        // Clamping to [0, segment length] keeps the result on the segment. For a start of (0,0,0),
        // an end of (4,0,0) and a point of (6,3,0), the projection 6 clamps to 4, giving (4,0,0).
        // A point at (-2,1,0) clamps to 0, giving the start.
        return lineStart + (Mathf.Clamp(closestPoint, 0.0f, Vector3.Magnitude(fullDirection)) * lineDirection);
    }

    public static Vector2 NearestPointStrict(Vector2 lineStart, Vector2 lineEnd, Vector2 point)
    {
        Vector2 fullDirection = lineEnd - lineStart;
        Vector2 lineDirection = Normalize(fullDirection);
        float closestPoint = Vector2.Dot((point - lineStart), lineDirection) / Vector2.Dot(lineDirection, lineDirection);
        return lineStart + (Mathf.Clamp(closestPoint, 0.0f, fullDirection.magnitude) * lineDirection);
    }

    public static Vector2 Normalize(Vector2 p)
    {
        float length = p.magnitude;
        return p / length;
    }

    public static float GaussFalloff(float distance, float inRadius)
    {
        // Since 360^-0.01 is about 0.943, a distance of 0 returns about 0.943. A distance equal to
        // inRadius returns about 0.0026, and the value shrinks steeply beyond that.
        return Mathf.Clamp01(Mathf.Pow(360.0f, -Mathf.Pow(distance / inRadius, 2.5f) - 0.01f));
    }
}
