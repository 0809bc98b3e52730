/*
 * Per-pixel Color32 helpers that remove transparency: replace pixels matching a test, turn fully
 * transparent pixels white, blend translucent pixels toward white, or just force alpha to 255.
 */
using System;
using UnityEngine;

public static class PixelOperation
{
    public static Color32 ReplaceWhenMatch(Color32 src, Func<Color32, bool> search, Color32 replacement)
    {
        if (search(src))
            return replacement;
        return src;
    }

    public static Color32 ReplaceTransparentPixelByWhite(Color32 src)
    {
        return ReplaceWhenMatch(src,
            pixel => pixel.a == 0,
            Color.white);
    }

    public static Color32 WhitenTransparency(Color32 src)
    {
        // Blends toward white by the missing opacity: alpha 0 gives pure white, alpha 255 keeps
        // the colour unchanged.
        float alpha = src.a / 255f;
        src = Color32.Lerp(src, Color.white, 1 - alpha);
        src.a = 255;
        return src;
    }

    public static Color32 RemoveTransparency(Color32 src)
    {
        src.a = 255;
        return src;
    }
}
