/*
 * Moves a shot away from the parent's origin along its angle at 5 units per second. It raises
 * OnDestroyShot once it is 9 units out or when it hits an enemy.
 */
using UnityEngine;

public class Shoot : MonoBehaviour {

    private float speed = 5f;
    private float killRange = 9f;
    [SerializeField]
    private float angle;
    private float rad;
    public event System.Action<Shoot> OnDestroyShot;
    public int playerIndex;
    public SpriteRenderer spriteRenderer;
    public ColorReference.Colors color;

    // Use this for initialization
    void Start() {
        if (spriteRenderer == null) {
            spriteRenderer = GetComponent<SpriteRenderer>();
        }
        spriteRenderer.color = GlobalInfo.GetInstance().colorReference.colorList[(int)color];
    }

    // Update is called once per frame
    void Update() {
        transform.localPosition += new Vector3(Mathf.Cos(rad), Mathf.Sin(rad), 0) * speed * Time.deltaTime;
        if (Vector3.Magnitude(transform.localPosition) >= killRange) {
            if (OnDestroyShot != null) OnDestroyShot(this);
        }
    }

    public void SetAngle(float p_angle) {
        angle = p_angle;
        // Update moves the shot using rad, so SetAngle must run before the shot moves.
        rad = 0.0174532925f * angle;
        transform.localRotation = Quaternion.Euler(new Vector3(0, 0, angle));
    }

    public void ShootHitEnemy() {
        if (OnDestroyShot != null) OnDestroyShot(this);
    }
}
