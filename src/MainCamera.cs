using UnityEngine;

/// <summary>
/// The main camera's extents in world units, read once at boot by Initialize.
/// </summary>
public class MainCamera
{
	/// <summary>
	/// The camera width at which the layout was made; GetWidthScale is 1 there.
	/// </summary>
	private const float BaseWidth = 19.2f;

	private static float halfHeight;
	private static float halfWidth;

	public static void Initialize()
	{
		Camera camera = Camera.main;
		halfHeight = camera.orthographicSize;
		halfWidth = halfHeight * camera.aspect;
	}

	public static float GetHalfHeight()
	{
		return halfHeight;
	}

	public static float GetHalfWidth()
	{
		return halfWidth;
	}

	public static float GetWidth()
	{
		return halfWidth * 2;
	}

	public static float GetWidthScale()
	{
		return GetWidth() / BaseWidth;
	}
}
