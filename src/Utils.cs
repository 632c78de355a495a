/*
 * Static helpers: an extension that fills every cell of a 2D array with one value, and a destroy
 * call that also works outside play mode.
 */
using UnityEngine;

public static class Utils
{
    public static void Fill2D<T>(this T[,] originalArray, T with)
    {
        for (int x = 0; x < originalArray.GetLength(0); x++)
            for (int y = 0; y < originalArray.GetLength(1); y++)
                originalArray[x, y] = with;
    }

    #region Destroyer

    public static void Destroy(Object go)
    {
        if (Application.isPlaying) Object.Destroy(go);
        else Object.DestroyImmediate(go);
    }
    #endregion
}
