using UnityEngine;

public class PlayerChaser : MonoBehaviour
{
    /// <summary>
    /// The player's top speed, pushed by Player_Move whenever it changes.
    /// </summary>
    public static float maxSpeedForChaser;

    /// <summary>
    /// Moves along x toward the point distanceBetweenChaserAndPlayer behind the player, no faster
    /// than the player's top speed.
    /// </summary>
    void Update()
    {
        Transform player = LevelController.current.GetPlayerObject().transform;
        float targetX = player.position.x - LevelController.distanceBetweenChaserAndPlayer;
        Vector3 position = transform.position;
        position.x = Mathf.MoveTowards(position.x, targetX, maxSpeedForChaser * Time.deltaTime);
        transform.position = position;
    }
}
