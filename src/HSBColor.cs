using UnityEngine;

/// <summary>
/// Colours given as hue (degrees), saturation and brightness (0 to 1). Hues outside 0 to 360 wrap
/// round, so 378 is 18.
/// </summary>
public static class HSBColor
{
	public static Color ToColor(Vector3 hsb)
	{
		float hue = hsb.x % 360f;
		if (hue < 0)
		{
			hue += 360f;
		}
		float s = Mathf.Clamp01(hsb.y);
		float v = Mathf.Clamp01(hsb.z);

		float sector = hue / 60f;
		int i = Mathf.FloorToInt(sector) % 6;
		float f = sector - Mathf.FloorToInt(sector);
		float p = v * (1 - s);
		float q = v * (1 - s * f);
		float t = v * (1 - s * (1 - f));

		switch (i)
		{
			case 0:
				return new Color(v, t, p);
			case 1:
				return new Color(q, v, p);
			case 2:
				return new Color(p, v, t);
			case 3:
				return new Color(p, q, v);
			case 4:
				return new Color(t, p, v);
			default:
				return new Color(v, p, q);
		}
	}
}
