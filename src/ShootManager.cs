/*
 * Spawns shots under a container, tracks them in shootList, and destroys each one when it raises
 * OnDestroyShot.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShootManager : MonoBehaviour {
    public GameObject shootsContainer;
    public GameObject shootPrefab;
    public List<Shoot> shootList;

    public void CreateShoot(Vector3 p_pos, float p_angle, int p_playerIndex, ColorReference.Colors p_color) {
        GameObject shoot = Instantiate(shootPrefab) as GameObject;
        // Enemy recognises shots by this exact name.
        shoot.name = "Shoot";
        shoot.transform.SetParent(shootsContainer.transform);
        shoot.transform.localPosition = p_pos;

        Shoot shootBase = shoot.GetComponent<Shoot>();
        shootList.Add(shootBase);
        shootBase.SetAngle(p_angle);
        shootBase.OnDestroyShot += KillShoot;
        shootBase.playerIndex = p_playerIndex;
        // This runs before the shot's Start, so Start colors the sprite with this value.
        shootBase.color = p_color;
    }

    private void KillShoot(Shoot p_shoot) {
        shootList.Remove(p_shoot);
        Destroy(p_shoot.gameObject);
    }
}
