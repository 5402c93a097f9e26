public static class Easing
{
    /// <summary>
    /// Cubic ease in and out from start to end, for value from 0 to 1.
    /// </summary>
    public static float easeInOutCubic(float start, float end, float value)
    {
        value /= .5f;
        end -= start;
        if (value < 1) return end * 0.5f * value * value * value + start;
        value -= 2;
        return end * 0.5f * (value * value * value + 2) + start;
    }
}
