/*
 * Snaps this object onto the assigned player's position every frame and leaves its rotation alone.
 */
using UnityEngine;

public class EyesFollow : MonoBehaviour
{
    [SerializeField] Transform Player;
    void Update()
    {
        transform.position = Player.position;
    }
}
