using UnityEngine;

/// <summary>
/// Something a projectile can hit: it is hit when targetable and its hit area holds the projectile,
/// and homing aims at its hit point.
/// </summary>
public interface ITarget
{
	bool targetable { get; }

	Rect hitArea { get; }

	Vector2 hitPoint { get; }
}
