public static class Mathfx
{
	/// <summary>
	/// Linear interpolation, with t taken as it is.
	/// </summary>
	public static float Lerp(float from, float to, float t)
	{
		return from + (to - from) * t;
	}
}
