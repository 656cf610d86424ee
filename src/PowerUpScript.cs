/*
 * Moves a power-up with iTween: StartAnimation slides it 7 units along x in 0.05 s, and
 * AnimationToPlayer flies it to the player's position over 0.5 s and then calls AnimationIn2D on
 * itself.
 */
using UnityEngine;

public class PowerUpScript : MonoBehaviour {
    public PowerUps powerUpType;

    public void StartAnimation(Vector3 initialPos) {
        iTween.MoveTo(gameObject, iTween.Hash("x", initialPos.x + 7, "time", 0.05f, "easetype", iTween.EaseType.linear, "oncomplete", string.Empty, "oncompletetarget", gameObject));
    }
    private void AnimationToPlayer() {
        Transform target = LevelController.current.GetPlayerObject().transform;

        iTween.MoveTo(gameObject, iTween.Hash("x", target.position.x, "y", target.position.y, "z", target.position.z, "time", 0.5f, "easetype", iTween.EaseType.linear, "oncomplete", "AnimationIn2D", "oncompletetarget", gameObject));
    }
}
