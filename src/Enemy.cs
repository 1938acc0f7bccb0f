/*
 * Runs one enemy that drifts across the field and is destroyed by shots whose colors match its
 * own. Start picks random colors by type and turns on one child sprite per layer, and SetAngle
 * fixes the drift direction. Each shot trigger goes through ShootHit, which may raise
 * OnEnemyDestroyed, peel a layer, or record half of a two-color hit. That pending hit is held in
 * lastHitColor, lastHitPlayerIndex and lastHitTimer, which ShootHit and Update share, and it
 * expires after two seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Enemy : MonoBehaviour {

    public enum EnemyType {
        SIMPLE,
        MIXED,
        LAYER
    };

	public EnemyType type;
	public int layers =1;
	public List<ColorReference.Colors> colors;
	public bool moving = true;
	public List<SpriteRenderer> spriteRenderers;
	/// <summary>
	/// Player index of a pending two-color hit; 0 means none is pending, so real shots must carry a
	/// non-zero index.
	/// </summary>
	public int lastHitPlayerIndex;
	/// <summary>
	/// PURPLE also serves as the no-pending-hit value, which ResetLastHit restores.
	/// </summary>
	public ColorReference.Colors lastHitColor = ColorReference.Colors.PURPLE;

	private float lastHit = 2f;
	public float lastHitTimer;
	private float _angle;
	private float _radOpos;
	private float _speed = 0.5f;
	public event System.Action<Enemy> OnEnemyDestroyed;
	
	// Use this for initialization
	void Start () {
		// Integer Random.Range excludes its maximum, so 0..3 picks one of the first three enum
		// values (the single colors below GREEN) and 3..6 picks one of the next three; each outer
		// LAYER color is always a single color.
		if (type == EnemyType.SIMPLE) {
			colors.Add ((ColorReference.Colors)Random.Range (0,3));
		} else if (type == EnemyType.MIXED) {
			colors.Add ((ColorReference.Colors)Random.Range (3,6));
		} else {
			colors.Add((ColorReference.Colors)Random.Range (0,6));
			for (int i = 1; i < layers;i++) {
				colors.Add((ColorReference.Colors)Random.Range (0,3));
			}
		}

		// Child n is shown only when n < layers and is scaled 1 + 0.25n, so three layers give
		// scales 1, 1.25 and 1.5, and the last color belongs to the largest, outermost sprite.
		foreach(Transform child in transform) {
			if(child.GetSiblingIndex() < layers) {
				child.gameObject.SetActive(true);
				child.localScale = Vector3.one*(1f+0.25f*child.GetSiblingIndex());
				spriteRenderers.Add(child.GetComponent <SpriteRenderer>());
			}
		}
		UpdateColors();
	}
	
	// Update is called once per frame
	void Update () {
		if (!moving)
			return;
		transform.localPosition += new Vector3(Mathf.Cos(_radOpos),Mathf.Sin(_radOpos),0)*_speed*Time.deltaTime;
		// The timer runs only while a hit is pending; at zero the first half of a two-color hit is
		// forgotten.
		if(lastHitPlayerIndex != 0) {
			lastHitTimer-= Time.deltaTime;
			if(lastHitTimer<=0) {
				ResetLastHit();
			}
		}
	}

    void OnTriggerEnter2D(Collider2D p_collision) {
       
        if (p_collision.name == "Shoot") {
            ShootHit(p_collision.GetComponent<Shoot>());
        }
    }

    public void SetSpeed(float p_speed) {
        _speed = p_speed;
    }

    public void EnemyHitCore() {
        if (OnEnemyDestroyed != null) OnEnemyDestroyed(this);
    }

    private void ShootHit(Shoot p_shoot) {
        if (type == EnemyType.SIMPLE && p_shoot.color == colors[0]) {
            if (OnEnemyDestroyed != null) OnEnemyDestroyed(this);
        }

        else if (type == EnemyType.MIXED) {
            // A mixed color needs both of its accepted colors from two different players: on
            // GREEN, player 1 firing BLUE records (BLUE, 1); player 2 firing YELLOW within 2 s
            // destroys it, while player 2 firing BLUE only overwrites the record with (BLUE, 2).
            if (CheckMixedColorMatch(p_shoot.color) && p_shoot.playerIndex != lastHitPlayerIndex) {
                if (lastHitPlayerIndex != 0 && p_shoot.color != lastHitColor && OnEnemyDestroyed != null) {
                    OnEnemyDestroyed(this);
                } else {
                    SetLastHit(p_shoot.color, p_shoot.playerIndex);
                }
            }
        }
        else if (type == EnemyType.LAYER) {
            // Only the outermost color counts: a matching single color peels it, a mixed one uses
            // the two-player rule, and the enemy dies only when its last layer is cleared.
            if (colors[colors.Count-1] < ColorReference.Colors.GREEN && p_shoot.color == colors[colors.Count-1]) {
                if (colors.Count == 1 && OnEnemyDestroyed != null) {
                    OnEnemyDestroyed(this);
                }
                else {
                    RemoveLayer();
                }
            } else if (CheckMixedColorMatch(p_shoot.color) && p_shoot.playerIndex != lastHitPlayerIndex) {
                if (lastHitPlayerIndex != 0 && p_shoot.color != lastHitColor && OnEnemyDestroyed != null) {
                    if (colors.Count == 1) {
                        OnEnemyDestroyed(this);
                    } else {
                        RemoveLayer();
                    }
                } else {
                    SetLastHit(p_shoot.color, p_shoot.playerIndex);
                }
            }
        }

        // Any shot that touches an enemy is consumed, matched or not.
        p_shoot.ShootHitEnemy();
    }

    /// <summary>
    /// Drops the color and the sprite together so both lists stay aligned, and clears any pending
    /// hit so it cannot apply to the new outer color.
    /// </summary>
    private void RemoveLayer() {
        colors.RemoveAt(colors.Count-1);
        spriteRenderers[spriteRenderers.Count-1].gameObject.SetActive(false);
        spriteRenderers.RemoveAt(spriteRenderers.Count - 1);
        ResetLastHit();
    }

    private void SetLastHit(ColorReference.Colors p_color, int p_playerIndex) {
        lastHitColor = p_color;
        lastHitPlayerIndex = p_playerIndex;
        lastHitTimer = lastHit;
    }

    private void ResetLastHit() {
        lastHitColor = ColorReference.Colors.PURPLE;
        lastHitPlayerIndex = 0;
    }

	private bool CheckMixedColorMatch(ColorReference.Colors p_shootColor) {
		if (colors[colors.Count - 1] == ColorReference.Colors.GREEN) {
					if (p_shootColor == ColorReference.Colors.BLUE || p_shootColor == ColorReference.Colors.YELLOW) {
						return true;
					}
				} 
				if (colors[colors.Count -1] == ColorReference.Colors.PURPLE) {
					if (p_shootColor == ColorReference.Colors.BLUE || p_shootColor == ColorReference.Colors.RED) {
						return true;
					}
				}
				if(colors[colors.Count -1] == ColorReference.Colors.ORANGE){
					if(p_shootColor == ColorReference.Colors.RED || p_shootColor == ColorReference.Colors.YELLOW) {
						return true;
					}
				}
		return false;
	}

	public void SetAngle(float p_angle)
	{
		_angle = p_angle;
		// Converts degrees to radians and adds 180, so the drift runs opposite the given angle: an
		// angle of 0 moves toward negative x.
		_radOpos = (180 + _angle) * 0.0174532925f;
        foreach (Transform tra in transform) {
            tra.localRotation = Quaternion.Euler(0, 0, _angle + 270);
        }
	}

	void UpdateColors() {
		ColorReference colRef = GlobalInfo.GetInstance().colorReference;
		// Needs at least layers entries in colors and spriteRenderers; each enum value indexes
		// colorList.
		for (int i = 0; i < layers; i++) {
			spriteRenderers[i].color = colRef.colorList[(int)colors[i]];
		}
	}

	public void FadeEnemy() {
		GetComponent<Collider2D>().enabled = false;
		moving = false;
		foreach(SpriteRenderer child in spriteRenderers) {
			StartCoroutine(FadeSprite(child, child.color));
		}
		StartCoroutine(RemoveEnemy(3f));
	}

	/// <summary>
	/// Waits 0.3 s, then fades the alpha to zero at 0.8 per second (about 1.25 s) and keeps the RGB
	/// values.
	/// </summary>
	private IEnumerator FadeSprite(SpriteRenderer p_sr, Color p_from) {
		yield return new WaitForSeconds (0.3f);
		float t = 0;
		Color to = new Color (p_from.r, p_from.g, p_from.b, 0f);
		while (t < 1) {
			t += Time.deltaTime * 0.8f;
			p_sr.color = Color.Lerp (p_from, to, t);
			yield return null;	
		}
		yield break;
	}

	/// <summary>
	/// Raised after the fade, so listeners remove the enemy once it is invisible.
	/// </summary>
	private IEnumerator RemoveEnemy(float p_delay) {
		yield return new WaitForSeconds (p_delay);
		if (OnEnemyDestroyed != null) OnEnemyDestroyed(this);
		yield break;
	}
}
