using UnityEngine;

public abstract class Projectile : MonoBehaviour
{
    protected Hero _source;

    protected float vx;

    protected float vy;

    protected float speed;

    public abstract void Move();

    public bool Hit(ITarget target)
    {
        // Only this overload skips targets that report themselves not targetable.
        return target.targetable && target.hitArea.Contains(base.transform.position);
    }

    public bool Hit(Refugee refugee)
    {
        return refugee.hitArea.Contains(base.transform.position);
    }

    public bool Hit(Boss boss)
    {
        return boss.hitArea.Contains(base.transform.position);
    }

    public bool Hit(Tomb tomb)
    {
        return tomb.hitArea.Contains(base.transform.position);
    }

    public bool IsOut()
    {
        // Uses a two-unit margin beyond the camera half-extents, measured symmetrically about the
        // origin.
        float num = MainCamera.GetHalfWidth() + 2f;
        float num2 = MainCamera.GetHalfHeight() + 2f;
        return base.transform.position.x < 0f - num || base.transform.position.x > num || base.transform.position.y < 0f - num2 || base.transform.position.y > num2;
    }

    public Hero source => _source;
}
