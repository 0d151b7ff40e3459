using UnityEngine;

public static class Helper
{
    /// <summary>
    /// get the 3d position of a raycast to a physical plane
    /// </summary>
    public static Vector3 RayPlaneIntersection(Ray ray, Vector3 plane_origin, Vector3 plane_normal)
    {
        // Distance along the ray to the plane; a ray parallel to the plane divides by zero.
        return ray.GetPoint(Vector3.Dot(plane_normal, plane_origin - ray.origin) / Vector3.Dot(plane_normal, ray.direction));
    }

    /// <summary>
    /// Unlike Mathf.InverseLerp, the result may leave 0..1; a equal to b divides by zero.
    /// </summary>
    public static float InverseLerpUnclamped(float a, float b, float v)
    {
        return (v - a) / (b - a);
    }

    /// <summary>
    /// Stays at 1 until p reaches start, then falls linearly to 0 at p = 1
    /// </summary>
    public static float LerpAs01(float start, float p)
    {
        // With start 0.7: p 0.7 gives 1, p 0.85 gives 0.5, p 1 gives 0.
        return 1 - Mathf.Max(0, Mathf.Lerp(-start / (1 - start), 1, p));
    }


}
