/*
 * Turns the marker to face the main camera each frame and grows its sprite with distance, never
 * below scale 1.
 */
using UnityEngine;

public class TargetMarker : MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer sprite;

    [SerializeField]
    private float scaleByDistance;

    void Update()
    {
        if (Camera.main == null) return;
        
        transform.LookAt(Camera.main.transform.position);
        float dist = Vector3.Distance(Camera.main.transform.position, transform.position);
        // With scaleByDistance 0.05, distance 40 gives scale 2, while distance 10 stays at 1.
        sprite.transform.localScale = Vector3.one * Mathf.Max(1f, dist * scaleByDistance);
    }
}
