/*
 * Holds one player's color, its cooldowns and its angle on a circle of radius 1.23 around the
 * parent's origin. Update counts both timers down, and the Get…Cooldown checks return true once a
 * timer reaches zero.
 */
using UnityEngine;

public class Player : MonoBehaviour {
	
	private float speed =120f;
	private float shootCooldown = 0.41f;
	private float colorChange = 0.41f;
	[SerializeField]
	private float angle;
	private float shootCooldownTimer;
	private float colorChangeTimer;
	public ColorReference.Colors color;
	public SpriteRenderer spriteRenderer;
	
	// Use this for initialization
	void Start () {
		// The first shot and color change are allowed after 0.25 s, and later ones after 0.41 s.
		shootCooldownTimer = 0.25f;
		colorChangeTimer = 0.25f;
		if (spriteRenderer == null) {
			spriteRenderer = GetComponent<SpriteRenderer>();
		}
	}
	
	// Update is called once per frame
	void Update () {
		shootCooldownTimer -= Time.deltaTime;
		colorChangeTimer -= Time.deltaTime;
	}
	
	public void ChangeColor(bool p_right) {
		colorChangeTimer = colorChange;
		if (p_right) {
			// Cycles through the values from RED to YELLOW and wraps at either end.
			if (color < ColorReference.Colors.YELLOW) {
				color = color+1;
			} else {
				color = ColorReference.Colors.RED;
			}

		} else {
			if(color > ColorReference.Colors.RED) {
				color = color-1;
			} else {
				color = ColorReference.Colors.YELLOW;
			}
		}
		UpdateSpriteColor();
	}
	
	public void SetColor(ColorReference.Colors p_color) {
		color = p_color;
		UpdateSpriteColor();
	}
	
	public void UpdateSpriteColor() {
		if (spriteRenderer == null) {
			spriteRenderer = GetComponent<SpriteRenderer>();
		}
		spriteRenderer.color = GlobalInfo.GetInstance().colorReference.colorList[(int)color];
	}
	
	public bool GetChangeColorCooldown() {
		if (colorChangeTimer <= 0) {
			return true;
		}
		return false;
	}
	
	public void Shoot() {
		// Restarts the cooldown only once it has expired, so callers check GetShootCooldown first.
		if (shootCooldownTimer <=0) {
			shootCooldownTimer = shootCooldown;
		}
	}
	
	public bool GetShootCooldown() {
		if (shootCooldownTimer <= 0) {
			return true;
		}
		return false;
	}
	
	public void MovePlayer(bool p_isRight) {
		if (p_isRight) {
			// Angle is in degrees and changes at 120 per second; moving right lowers it, which is
			// clockwise.
			angle -= speed*Time.deltaTime;
		} else {
			angle += speed *Time.deltaTime;
		}
		UpdatePosition();
	}
	
	public void UpdatePosition() {
		float rad = 0.0174532925f * angle;
		transform.localPosition = new Vector3(Mathf.Cos(rad)*1.23f,Mathf.Sin(rad)*1.23f,0f);
		transform.localRotation = Quaternion.Euler(new Vector3(0,0,angle));
	}

	public void SetAngle(float p_angle) {
		angle = p_angle;
		UpdatePosition();
	}

	public float GetAngle() {
		return angle;
	}
}
