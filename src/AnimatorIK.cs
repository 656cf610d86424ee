/*
 * Sets the right-hand IK goal on every animator IK pass from static flags on Player_Move. One
 * shared weight, newValue, eases toward 1 or 0 on each call, so switching modes blends instead of
 * snapping. Aim mode follows the enemy or targetIK, melee caps the position weight at half, and
 * otherwise the weight decays while layer 2 fades with it.
 */
using UnityEngine;

public class AnimatorIK : MonoBehaviour {
    //Script to control IK hand in runtime
    Animator anim;
    [SerializeField]
    Transform targetIK;
    Quaternion startRotationIK;
    float newValue;
    Vector3 valPosY;

    [SerializeField]
    Transform currentHandPosition;
    [SerializeField]
    Transform handPosition;

    /// <summary>
    /// Each Lerp uses t = Time.deltaTime * ikSpeed; at 0.02 s per frame t is 0.1, so the weight
    /// moves 0, 0.1, 0.19 and so on.
    /// </summary>
    float ikSpeed = 5;

    [SerializeField]
    float handLimit = 5;

    void Awake() {
        startRotationIK = targetIK.rotation;
        anim = GetComponent<Animator>();
    }

    void OnAnimatorIK(int layerIndex) {

        if (Player_Move.updateIKHand) {
            currentHandPosition.position = handPosition.position;
            if (Player_Move.allowToTargeting) {
                // The aim point is 1.5 units above the enemy, and if its height differs from this
                // object's by more than handLimit, targetIK is used instead; e.g. enemy y 10 and
                // self y 3 gives 8.5 > 5.
                if ((Player_Move.enemyTarget.position.y + 1.5f) - transform.position.y > handLimit)
                    valPosY = targetIK.position;
                else if ((Player_Move.enemyTarget.position.y + 1.5f) - transform.position.y < -handLimit) {
                    valPosY = targetIK.position;
                }
                else {
                    valPosY = Player_Move.enemyTarget.position + new Vector3(0, 1.5f, 0);
                }

                //If target then enable IK to player hand can aim target
                newValue = Mathf.Lerp(newValue, 1, Time.deltaTime * ikSpeed);

                anim.SetIKRotationWeight(AvatarIKGoal.RightHand, newValue);
                anim.SetIKPositionWeight(AvatarIKGoal.RightHand, newValue);
                anim.SetIKPosition(AvatarIKGoal.RightHand, valPosY);
                anim.SetIKRotation(AvatarIKGoal.RightHand, targetIK.rotation);
            }
            else {
                newValue = Mathf.Lerp(newValue, 1, Time.deltaTime * ikSpeed);

                anim.SetIKRotationWeight(AvatarIKGoal.RightHand, newValue);
                anim.SetIKPositionWeight(AvatarIKGoal.RightHand, newValue);
                anim.SetIKPosition(AvatarIKGoal.RightHand, targetIK.position);
                anim.SetIKRotation(AvatarIKGoal.RightHand, targetIK.rotation);
            }
        }
        else if (Player_Move.updateIKHandMelee) {
            newValue = Mathf.Lerp(newValue, 1, Time.deltaTime * ikSpeed);
            // Position weight never goes above 0.5 here, so the animated pose keeps at least half
            // its influence.
            if (newValue > 0.5f) {
                anim.SetIKPositionWeight(AvatarIKGoal.RightHand, 0.5f);
            }
            else {
                anim.SetIKPositionWeight(AvatarIKGoal.RightHand, newValue);
            }
        }
        else {
            newValue = Mathf.Lerp(newValue, 0, Time.deltaTime * ikSpeed);

            anim.SetIKPositionWeight(AvatarIKGoal.RightHand, newValue);
            // This eases back from the hand position last snapshotted while aiming.
            anim.SetIKPosition(AvatarIKGoal.RightHand, currentHandPosition.position);

            // Layer 2 only fades down with the weight while it still has weight.
            if (anim.GetLayerWeight(2) > 0) {
                anim.SetLayerWeight(2, newValue);

                if (newValue <= 0.5f) {
                    anim.SetIKPositionWeight(AvatarIKGoal.RightHand, newValue);
                }
            }
        }
    }

    void ResetPowerUp() {
        anim.SetBool("PowerUp", false);
    }
}
