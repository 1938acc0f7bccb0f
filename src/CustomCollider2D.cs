using UnityEngine;

/// <summary>
/// Passes the trigger enters of its object's collider on as an event, while it is enabled.
/// </summary>
public class CustomCollider2D : MonoBehaviour {
    public event System.Action<CustomCollider2D, Collider2D> onTriggerEnter;

    void OnTriggerEnter2D(Collider2D p_collision) {
        if (enabled && onTriggerEnter != null) onTriggerEnter(this, p_collision);
    }
}
