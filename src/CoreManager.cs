using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CoreManager : MonoBehaviour
{
	public GameObject coreSpritesContainer;
	public AnimationManager animationManager;
	public PlayerManager playerManager;
	public EnemyManager enemyManager;
	public CustomCollider2D coreCollider;

	public List<Level> levels;
	public List<SpriteRenderer> coreSprites;

	public SpriteRenderer fullImage;						//The final image of the sprite

	/// <summary>
	/// This is static, so it keeps its value across scene loads. It must be a valid index into
	/// levels.
	/// </summary>
	public static int level = 0;
	public static Level levelInfo;

	public int imageSet = 0;								//Each level can have various core sets, the idea is to have more variety when restarting the level
	public int stage = 0;									//Which stage they are in
	public ColorReference.Colors colorToTrigger; 			//The enemies matching this color are accepted as valid.

	private int _fades = 0;									//Counts the fades asked for, in order
	private Dictionary<SpriteRenderer, int> _spriteFades = new Dictionary<SpriteRenderer, int> ();	//The fade now running on each sprite

	void Start ()
	{
		levelInfo = levels[level]; 
		SoundManager.GetInstance().PlayBackGroundMusic();

		//Set the fullimage transparent
		fullImage.color = new Color (1f, 1f, 1f, 0f);

		// Replacing the list, rather than clearing it, keeps SetUpCoreImages from destroying
		// objects assigned in the inspector.
		coreSprites = new List<SpriteRenderer> ();				//First lets clear the core sprite lists
		SetUpCoreImages ();										//Create all the core images, and save their sprite renderers

		// The integer Range excludes its maximum, so only colours 0 to 2 are picked.
		colorToTrigger = (ColorReference.Colors) UnityEngine.Random.Range (0, 3);			//Pick a random color and store it

		enemyManager.SetChances ();								//Set the chances of the enemies appearing

		coreCollider.onTriggerEnter += (collider, other) => {
			if (other.name.StartsWith ("Enemy"))
				EnemyHitCore (other.GetComponent <Enemy> ());
		};

		//Make the core icon - The pink circle - blink to let the user know which it is
		StartCoroutine (ChangeSpriteColor (coreSprites [0], coreSprites [0].color, GlobalInfo.GetInstance ().colorReference.colorList [(int)colorToTrigger], 0.3f));

	}

	void SetUpCoreImages ()
	{
		stage = 0;												//First Stage

		//DESTROY THE EXISTING SPRITES
		foreach (SpriteRenderer i in coreSprites) {
			Destroy (i.gameObject);
		}

		coreSprites.Clear ();										//Clear the core sprite list for the new set!

		for (int i = 0; i < levels [level].coreImages [imageSet].imageSprites.Count; ++i) {

			//Add the goes, apply their properties, make them transparent

			GameObject sprite = new GameObject ("Sprite" + i.ToString (), typeof (SpriteRenderer));
			sprite.transform.SetParent (coreSpritesContainer.transform);
			sprite.transform.localScale = Vector3.one;
			coreSprites.Add (sprite.GetComponent <SpriteRenderer> ());
			sprite.GetComponent <SpriteRenderer> ().sprite = levels [level].coreImages [imageSet].imageSprites [i];
			// Every sprite starts fully transparent, and each fade starts from its current colour.
			sprite.GetComponent <SpriteRenderer> ().color = new Color (0f,0f,0f,0f); //Off ball! (That's pun!)
		}

		//Make the core icon - The pink circle - blink to let the user know which it is
		StartCoroutine (ChangeSpriteColor (coreSprites [0], coreSprites [0].color, GlobalInfo.GetInstance ().colorReference.colorList [(int)colorToTrigger], 0.3f));
	}

	void Update ()
	{
		//if Esc(Android)/Back(Wp8)
		if (Input.GetKeyDown (KeyCode.Escape)) {
			Application.Quit ();
		}
	}

	void EnemyHitCore (Enemy p_enemy)  //Enemy will dictate whether the stage goes up or not
	{
		// Only the enemy's last colour counts, so its colour list must not be empty.
		if (p_enemy.colors [p_enemy.colors.Count - 1] == colorToTrigger) {			//The enemy has hit the core with the right color - we need to pick another random one

			StartCoroutine (ChangeSpriteColor (coreSprites [stage], coreSprites [stage].color, Color.white, 0.3f));            //Fade it to white - like the ball - fade to the right one

			stage++;

			if (stage < coreSprites.Count ) {			
				colorToTrigger = (ColorReference.Colors) UnityEngine.Random.Range (0, 3);		//pick a new color
				StartCoroutine (ChangeSpriteColor (coreSprites [stage - 1], Color.white, new Color (1f, 1f, 1f, 0.2f), 1.5f));  			    //Fade the previous one out
				StartCoroutine (ChangeSpriteColor (coreSprites [stage], coreSprites [stage].color, GlobalInfo.GetInstance ().colorReference.colorList [(int)colorToTrigger], 0.3f));   //Prepare the next one... with the right color - failsafe

			} else {					//The core has now completed
				CoreCompleted ();
			}

		} else if (stage != 0) {			//The enemy has the wrong color, so the core "resets"
		
			colorToTrigger = (ColorReference.Colors) UnityEngine.Random.Range (0, 3);		//pick a new color
			StartCoroutine (ChangeSpriteColor (coreSprites [stage], coreSprites [stage].color, new Color (1f, 1f, 1f, 0f), 0.1f)); 		// Fade out the current one

			StartCoroutine (ChangeSpriteColor (coreSprites [stage - 1], coreSprites [stage - 1].color, GlobalInfo.GetInstance ().colorReference.colorList [(int)colorToTrigger], 0.3f));         // Prepare the previous one with the new color

			stage--;
		}

		// This gets the stage after the change, which equals coreSprites.Count once the set is
		// complete.
		SoundManager.GetInstance ().PlaySFX (stage);			//Play The sound for each stage
		p_enemy.EnemyHitCore ();								// The enemy has done their thing
	}

	void CoreCompleted ()
	{
		imageSet++;												//Increment core to the next core!!!

		if (imageSet >= levels [level].coreImages.Count) {
			
			// WaitForSeconds uses scaled time, so this keeps the fades and the finish timer at
			// normal speed.
			Time.timeScale = 1f;

			// The last sprite already got its fade to white in EnemyHitCore, so only the ones
			// before it are faded here.
			for ( int i = 0; i < stage - 1; ++i ) {
				StartCoroutine (ChangeSpriteColor (coreSprites [i], coreSprites [i].color, Color.white, 1.5f));                    //Fade it to white
			}

			enemyManager.StopAndFadeEnemies ();

			if (level != 0) {

				//Blend to white
				for ( int i = 0; i < stage; ++i ) {
					// The 4.5 s delay starts this fade after the 1.5 s fade to white (about 2.75
					// s) has finished.
					StartCoroutine (ChangeSpriteColor (coreSprites [i], Color.white, new Color (1f, 1f, 1f, 0f), 4.5f));            //Fade it to 0
				}	

				//Blend from 0 white in
				FullImageSetup();
			}

			playerManager.EnablePlayers (false);

			//Set Up the Little Timer
			StartCoroutine (FinishLevel ());

			// This stops enemies that arrive after completion from running EnemyHitCore again.
			coreCollider.enabled = false;   //stop it staying collidable

		} else {			//Otherwise just change the colours

			for ( int i = 0; i < stage - 1; ++i ) {
				StartCoroutine (ChangeSpriteColor (coreSprites [i], coreSprites [i].color, Color.white, 1.5f));                    //Fade it to white
			}

			for ( int i = 0; i < stage; ++i ) {
				StartCoroutine (ChangeSpriteColor (coreSprites [i], Color.white, new Color (1f, 1f, 1f, 0f), 4.5f));            //Fade it to 0
			}	

			enemyManager.StopAndFadeEnemies ();
		
			StartCoroutine (ChangeCore ());
		}


	}

	void FullImageSetup()
	{
		fullImage.sprite = levelInfo.fullImageSprite;
		fullImage.transform.SetParent (coreSpritesContainer.transform);
		fullImage.transform.localScale = levelInfo.fullImageScale;
		fullImage.transform.localPosition = levelInfo.fullImagePosition;
		StartCoroutine (ChangeSpriteColor (fullImage, fullImage.color, Color.white, 6.5f));  		//Fade it to white
	}

	//Essentially the game is over, moved to the end screen 
	IEnumerator FinishLevel()
	{
		yield return new WaitForSeconds (6.0f);	
		animationManager.LevelFinished ();
	}

	//Wait a little while before generate a new core set
	IEnumerator ChangeCore()
	{
		// The old sprites finish fading out at about 5.75 s, so the new set is built after they
		// are gone.
		yield return new WaitForSeconds (8.0f);	

		SetUpCoreImages(); 
		enemyManager.SetActive (true);
	}

	//Change the sprite colour from X to Z with a delay
	IEnumerator ChangeSpriteColor(SpriteRenderer p_sprite, Color p_from, Color p_to, float p_delay)
	{
		int fade = ++_fades;
		yield return new WaitForSeconds (p_delay);
		// A fade asked for later that has already started on this sprite takes it over, so an
		// earlier one with a longer delay can't overwrite the newer colour.
		if (_spriteFades.ContainsKey (p_sprite) && _spriteFades [p_sprite] > fade)
			yield break;
		_spriteFades [p_sprite] = fade;
		// The fade runs on scaled time at 0.8 per second, so it lasts about 1.25 s after the
		// delay. With a 0.3 s delay, the colour settles about 1.55 s after the call. p_from is
		// read when the call is made, not when the delay ends.
		for (float t = 0; t < 1f; ) {
			t += Time.deltaTime * 0.8f;
			p_sprite.color = Color.Lerp(p_from, p_to, t);
			yield return null;
			if (_spriteFades [p_sprite] != fade)
				yield break;
		}

		// This snaps to the exact target, because t usually ends past 1.
		p_sprite.color = p_to;
	}

}
