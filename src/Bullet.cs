/*
 * A projectile that moves in a straight line by a fixed step on each Move call. Once piercing is
 * activated, it records each target it has passed through.
 */
using System.Collections.Generic;
using UnityEngine;

public class Bullet : Projectile
{
    private bool _piercing;

    private List<ITarget> piercedTargetList;

    /// <summary>
    /// angle is in radians. (vx, vy) becomes the unit direction, and the sprite turns by the same
    /// angle in degrees: PI/2 gives (0, 1) and 90.
    /// </summary>
    public void Initialize(Hero source, float angle, float speed)
    {
        _source = source;
        this.speed = speed;
        _piercing = false;
        vx = Mathf.Cos(angle);
        vy = Mathf.Sin(angle);
        float z = angle * 180f / Mathf.PI;
        transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, z));
    }

    /// <summary>
    /// Moves speed units per call, regardless of frame time.
    /// </summary>
    public override void Move()
    {
        transform.position = transform.position + new Vector3(vx * speed, vy * speed);
    }

    /// <summary>
    /// The pierced-target list exists only after this call, and IsPierced, Pierce and pierceCount
    /// depend on it.
    /// </summary>
    public void ActivatePiercing()
    {
        _piercing = true;
        piercedTargetList = new List<ITarget>();
    }

    public bool IsPierced(ITarget target)
    {
        return piercedTargetList.Contains(target);
    }

    public void Pierce(ITarget target)
    {
        piercedTargetList.Add(target);
    }

    public bool piercing => _piercing;

    public int pierceCount => piercedTargetList.Count;
}
