/*
 * Spawns enemies on a circle around the centre every spawnTime seconds while active. Each enemy's
 * type is picked by the weights that SetChances copies from CoreManager.levelInfo. Until
 * SetChances runs, all weights are zero, so the roll is 0 and every spawn is LAYER. Spawned
 * enemies stay in enemyList until each raises OnEnemyDestroyed, which removes and destroys it.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyManager : MonoBehaviour {
    public GameObject enemiesContainer;
    public List<GameObject> enemyPrefabs;       //One for each Enemy.EnemyType, in its order
    public List<Enemy> enemyList;
    public float spawnRadius = 4f;              //Between the players' orbit (1.23) and the shots' range (9)
    public float spawnTime = 2f;
    public float enemySpeed = 0.5f;
    public bool active;
    private float _simpleChance;
    private float _mixedChance;
    private float _layerChance;
    private float _spawnTimer;

    // Use this for initialization
    void Start () {
        active = true;
        _spawnTimer = spawnTime;
    }

    // Update is called once per frame
    void Update () {
        if (!active) return;

        _spawnTimer -= Time.deltaTime;
        // Any overshoot below zero is dropped rather than carried over, so each gap is spawnTime
        // rounded up to whole frames.
        if (_spawnTimer <= 0) {
            _spawnTimer = spawnTime;
            SpawnEnemy();
        }
    }

    public void SetChances() {
        _simpleChance = CoreManager.levelInfo.simpleChance;
        _mixedChance = CoreManager.levelInfo.mixedChance;
        _layerChance = CoreManager.levelInfo.layerChance;
    }

    public void SetActive(bool p_active) {
        active = p_active;
    }

    /// <summary>
    /// Faded enemies stay in enemyList; they leave it only through OnEnemyDestroyed.
    /// </summary>
    public void StopAndFadeEnemies() {
        SetActive(false);
        foreach (Enemy enemy in enemyList) {
            enemy.FadeEnemy();
        }
    }

    private void SpawnEnemy() {
        // With weights 2, 1 and 1 the roll falls in [0, 4): below 2 gives SIMPLE, 2 up to 3 gives
        // MIXED, and the rest gives LAYER.
        float roll = Random.Range(0f, _simpleChance + _mixedChance + _layerChance);
        Enemy.EnemyType type = Enemy.EnemyType.LAYER;
        if (roll < _simpleChance) {
            type = Enemy.EnemyType.SIMPLE;
        } else if (roll < _simpleChance + _mixedChance) {
            type = Enemy.EnemyType.MIXED;
        }

        GameObject enemy = Instantiate(enemyPrefabs[(int)type]) as GameObject;
        // CoreManager recognises enemies by this name.
        enemy.name = "Enemy";
        enemy.transform.SetParent(enemiesContainer.transform);
        float angle = Random.Range(0f, 360f);
        // Converts degrees to radians for the position. The enemy itself is given the angle in
        // degrees.
        float rad = 0.0174532925f * angle;
        enemy.transform.localPosition = new Vector3(Mathf.Cos(rad) * spawnRadius, Mathf.Sin(rad) * spawnRadius, 0f);

        Enemy enemyBase = enemy.GetComponent<Enemy>();
        enemyList.Add(enemyBase);
        enemyBase.SetAngle(angle);
        enemyBase.SetSpeed(enemySpeed);
        enemyBase.OnEnemyDestroyed += KillEnemy;
    }

    private void KillEnemy(Enemy p_enemy) {
        enemyList.Remove(p_enemy);
        Destroy(p_enemy.gameObject);
    }
}
