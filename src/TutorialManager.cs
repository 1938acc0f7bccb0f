/*
 * Stops the background music and shows each tutorial sprite for eight seconds in turn, then sets
 * the level to 0 and loads GameScene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TutorialManager : MonoBehaviour {
    public SpriteRenderer tutorial;
    public List<Sprite> sprites;
    public int spriteCount;

    // Use this for initialization
    void Start () {
        SoundManager.GetInstance().StopBGM();
        ShowSprite();
    }

    private void ShowSprite() {
        // With an empty list, or after the last sprite, the game scene loads at once.
        if (spriteCount < sprites.Count) {
            tutorial.sprite = sprites[spriteCount];
            StartCoroutine(StartTimer());
        }
        else {
            CoreManager.level = 0;
            Application.LoadLevel("GameScene");
        }
    }

    private IEnumerator StartTimer() {
        yield return new WaitForSeconds(8f);
        spriteCount++;
        ShowSprite();
        yield break;
    }
}
