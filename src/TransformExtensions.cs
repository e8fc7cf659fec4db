using UnityEngine;

public static class TransformExtensions {

    /// <summary>
    /// Eased 0..1 curve x^a / (x^a + (1-x)^a): Ease(0) = 0, Ease(1) = 1, a = 1 is linear and a
    /// larger a eases in and out more.
    /// </summary>
    public static float Ease(this Transform transform, float x, float a)
    {
        float rise = Mathf.Pow(x, a);
        return rise / (rise + Mathf.Pow(1 - x, a));
    }
}
