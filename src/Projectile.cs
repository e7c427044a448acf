/*
 * Base for hero-fired projectiles. Subclasses supply Move. A hit means the projectile's current
 * position lies inside the target's hit rectangle, and IsOut reports when it has left the camera
 * view by more than 2 units.
 */
using UnityEngine;

public abstract class Projectile : MonoBehaviour
{
    protected Hero _source;

    protected float vx;

    protected float vy;

    protected float speed;

    public abstract void Move();

    /// <summary>
    /// Only this overload checks targetable. When the argument's static type is Boss, Refugee or
    /// Tomb, overload resolution picks the matching version below, which skips that check.
    /// </summary>
    public bool Hit(ITarget target)
    {
        return target.targetable && target.hitArea.Contains(transform.position);
    }

    public bool Hit(Refugee refugee)
    {
        return refugee.hitArea.Contains(transform.position);
    }

    public bool Hit(Boss boss)
    {
        return boss.hitArea.Contains(transform.position);
    }

    public bool Hit(Tomb tomb)
    {
        return tomb.hitArea.Contains(transform.position);
    }

    public bool IsOut()
    {
        // The limits are the camera half extents plus a 2-unit margin, set symmetrically around
        // the world origin.
        float xLimit = MainCamera.GetHalfWidth() + 2f;
        float yLimit = MainCamera.GetHalfHeight() + 2f;
        return transform.position.x < -xLimit || transform.position.x > xLimit || transform.position.y < -yLimit || transform.position.y > yLimit;
    }

    public Hero source => _source;
}
