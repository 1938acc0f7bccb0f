/*
 * Serializable data for one level: the core image sets with their sprites, the full picture with
 * its scale and position, and the enemy spawn weights that EnemyManager.SetChances reads.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Level {
    public List<CoreImage> coreImages;
    public Sprite fullImageSprite;
    public Vector3 fullImageScale;
    public Vector3 fullImagePosition;
    public float simpleChance;                  //The chances of each Enemy.EnemyType, weighed against each other
    public float mixedChance;
    public float layerChance;

    [System.Serializable]
    public class CoreImage {
        /// <summary>
        /// The sprites of one image set, one for each stage.
        /// </summary>
        public List<Sprite> imageSprites;
    }
}
