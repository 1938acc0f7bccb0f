using UnityEngine;
using System.Collections;

public class AnimationManager : MonoBehaviour {
    public GameObject endScreen;
    public CoreManager coreManager;
    public float nextLevelDelay = 4f;

    /// <summary>
    /// The end screen shows; while there is a next level it starts after a short wait, and after
    /// the last one the end screen stays.
    /// </summary>
    public void LevelFinished() {
        endScreen.SetActive(true);
        if (CoreManager.level + 1 < coreManager.levels.Count) {
            StartCoroutine(NextLevel());
        }
    }

    private IEnumerator NextLevel() {
        yield return new WaitForSeconds(nextLevelDelay);
        CoreManager.level++;
        Application.LoadLevel("GameScene");
    }
}
