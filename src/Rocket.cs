/*
 * Moves a homing rocket through three phases driven from FixedUpdate. First it launches straight
 * along the start angle, then it spins, turning 0.25 rad per step, and finally it steers straight
 * at the target point. Speed is distance per fixed step. One Initialize follows an ITarget's hit
 * point; the other aims at a fixed point. Smoke is spawned every 0.09 s from the start.
 */
using UnityEngine;

public class Rocket : Projectile {
    private const float angleUpdate = 0.25f;
    private static readonly Vector2 radius = new Vector2(1.4f, 0.7f);
    [SerializeField]
    private GameObject smokePrefab;
    private ITarget target;
    private float angle;
    private bool launching;
    private bool spinning;
    private int launchCounter;
    private int spinCounter;
    private Vector2 targetPoint;

    public void Initialize(Hero source, ITarget target, float angle, float speed) {
        this._source = source;
        this.target = target;
        this.angle = angle;
        this.speed = speed;
        vx = Mathf.Cos(angle);
        vy = Mathf.Sin(angle);
        launching = true;
        spinning = false;
        targetPoint = target.hitPoint;
        launchCounter = Random.Range(3, 8);
        spinCounter = Random.Range(20, 25);
        InvokeRepeating("AddSmoke", 0f, 0.09f);
    }

    public void Initialize(Vector2 point, float angle, float speed) {
        this.angle = angle;
        this.speed = speed;
        vx = Mathf.Cos(angle);
        vy = Mathf.Sin(angle);
        launching = true;
        spinning = false;
        targetPoint = point;
        launchCounter = Random.Range(3, 8);
        spinCounter = Random.Range(20, 25);
        InvokeRepeating("AddSmoke", 0f, 0.09f);
    }

    public override void Move() {
        transform.position += new Vector3(vx * speed, vy * speed);
    }

    private void FixedUpdate() {
        if(launching) {
            // The decrement comes before the test, so a counter of n gives n + 1 launch steps.
            // Spinning works the same way: 20 gives 21 steps, turning 5.25 rad.
            if((--launchCounter) < 0) {
                launching = false;
                spinning = true;
            }
        } else if(spinning) {
            angle += angleUpdate;
            vx = Mathf.Cos(angle);
            vy = Mathf.Sin(angle);
            float angleDeg = angle * 180 / Mathf.PI;
            transform.rotation = Quaternion.Euler(new Vector3(0, 0, angleDeg));
            if((--spinCounter) < 0) {
                spinning = false;
            }
        } else {
            // The Equals check catches a destroyed Unity object behind the interface, which the
            // plain null test misses. The rocket then keeps flying to the last known point.
            if(target != null && !target.Equals(null)) {
                targetPoint = target.hitPoint;
            }
            Vector2 v = targetPoint - (Vector2)transform.position;
            angle = Mathf.Atan2(v.y, v.x);
            vx = Mathf.Cos(angle);
            vy = Mathf.Sin(angle);
            transform.rotation = GetRotation(angle);
        }
        transform.position += new Vector3(vx * speed, vy * speed);
    }

    private Quaternion GetRotation(float angle) {
        float angleDeg = angle * 180 / Mathf.PI;
        return Quaternion.Euler(new Vector3(0, 0, angleDeg));
    }

    public bool HitTarget() {
        // Only the homing phase counts, and only along x: the hit registers once the rocket is to
        // the right of the target point.
        return !launching && !spinning && transform.position.x > targetPoint.x;
    }

    private void AddSmoke() {
        var smoke = (GameObject)Instantiate(smokePrefab);
        smoke.transform.position = transform.position;
    }

    public static Vector2 GetRadius() {
        return radius;
    }
}
