/*
 * Adds RandomIn, which picks a random value between a vector's x and y.
 */
using UnityEngine;

public static class Vector2Extensions
{
    #region Random
    public static float RandomIn(this Vector2 v)
    {
        return Random.Range(v.x, v.y);
    }
    #endregion
}


public static class Vector2IntExtensions
{
    #region Random
    /// <summary>
    /// Integer Random.Range excludes the maximum, so (1, 4) yields 1, 2 or 3.
    /// </summary>
    public static int RandomIn(this Vector2Int v)
    {
        return Random.Range(v.x, v.y);
    }
    #endregion
}
