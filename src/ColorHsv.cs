/*
 * Holds a hue, saturation and value triple and converts it to and from a Unity Color through
 * Color.RGBToHSV and Color.HSVToRGB, which use 0..1 for all three components.
 */
using UnityEngine;
/// <summary>
/// HSV
/// </summary>
public  class ColorHsv
{
    public ColorHsv()
    {

    }
    public ColorHsv(float h, float s, float v)
    {
        this.H = h;
        this.S = s;
        this.V = v;
    }
    public float H { get; set; }
    public float S { get; set; }
    public float V { get; set; }

    /// <summary>
    ///转换颜色HSV
    /// </summary>
    /// <param name="color">颜色</param>
    /// <returns>hsv</returns>
    public static  ColorHsv RGBToHSV(Color color)
    {
        float h, s, v;
        // ColorHsv has no alpha field, so the input colour's alpha is dropped.
        Color.RGBToHSV(color, out h, out s, out v);
        return new ColorHsv(h, s, v);
    }

    /// <summary>
    /// 转换颜色HSV
    /// </summary>
    /// <param name="hsv">hsv</param>
    /// <returns>颜色</returns>
    public static Color HSVToRGB(ColorHsv hsv)
    {
        return Color.HSVToRGB(hsv.H, hsv.S, hsv.V);
    }
}
