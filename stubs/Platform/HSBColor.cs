// Stand-in for the community HSBColor helper: a colour as hue, saturation and brightness (each
// 0..1) plus alpha, converted to and from UnityEngine.Color. Written from the project's callers.
using UnityEngine;

/// <summary>
/// Hue, saturation, brightness and alpha. Hue wraps around 0..1 (0 red, 1/3 green, 2/3 blue);
/// saturation and brightness above 1 count as 1 when turned back into a Color.
/// </summary>
public struct HSBColor
{
    public float h;
    public float s;
    public float b;
    public float a;

    public HSBColor(Color col)
    {
        this = FromColor(col);
    }

    public static HSBColor FromColor(Color color)
    {
        HSBColor hsb = new HSBColor();
        float max = Mathf.Max(color.r, Mathf.Max(color.g, color.b));
        float min = Mathf.Min(color.r, Mathf.Min(color.g, color.b));
        float range = max - min;

        hsb.b = max;
        hsb.s = max > 0f ? range / max : 0f;
        if (range > 0f)
        {
            if (max == color.r)
            {
                hsb.h = (color.g - color.b) / range;
            }
            else if (max == color.g)
            {
                hsb.h = 2f + (color.b - color.r) / range;
            }
            else
            {
                hsb.h = 4f + (color.r - color.g) / range;
            }
            hsb.h = Mathf.Repeat(hsb.h / 6f, 1f);
        }
        hsb.a = color.a;
        return hsb;
    }

    public Color ToColor()
    {
        float brightness = Mathf.Clamp01(b);
        float saturation = Mathf.Clamp01(s);
        // Six sectors of 60 degrees: the top channel is at brightness, the bottom one at
        // brightness * (1 - saturation), the third one ramps between them across the sector.
        float sector = Mathf.Repeat(h, 1f) * 6f;
        int index = Mathf.FloorToInt(sector) % 6;
        float fraction = sector - Mathf.FloorToInt(sector);
        float low = brightness * (1f - saturation);
        float falling = brightness * (1f - saturation * fraction);
        float rising = brightness * (1f - saturation * (1f - fraction));

        switch (index)
        {
            case 0: return new Color(brightness, rising, low, a);
            case 1: return new Color(falling, brightness, low, a);
            case 2: return new Color(low, brightness, rising, a);
            case 3: return new Color(low, falling, brightness, a);
            case 4: return new Color(rising, low, brightness, a);
            default: return new Color(brightness, low, falling, a);
        }
    }
}
