using UnityEngine;

public class EnemyBehaviour : MonoBehaviour
{
    // Locked by the level preview while it plays, like the player and the timer.
    public static bool EnemyCanMove;
}
