/// <summary>
/// The game's random numbers. Being global, it hides UnityEngine.Random for every script.
/// </summary>
public class Random
{
	private static System.Random random = new System.Random();

	public static float GetFloat(float min, float max)
	{
		return min + (float)random.NextDouble() * (max - min);
	}

	/// <summary>
	/// Both ends are included: GetInteger(1, 3) gives 1, 2 or 3.
	/// </summary>
	public static int GetInteger(int min, int max)
	{
		return random.Next(min, max + 1);
	}

	/// <summary>
	/// -1 or 1.
	/// </summary>
	public static int GetDirection()
	{
		return random.Next(2) == 0 ? -1 : 1;
	}

	/// <summary>
	/// As Unity's integer Range, max is excluded: Range(3, 8) gives 3 to 7.
	/// </summary>
	public static int Range(int min, int max)
	{
		return random.Next(min, max);
	}
}
