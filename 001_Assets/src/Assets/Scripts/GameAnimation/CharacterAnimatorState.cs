/*
 * Each frame of the animator state this behaviour is attached to, sets the AttackState integer to
 * 0 once normalized time reaches 0.99.
 */
using UnityEngine;

public class CharacterAnimatorState : StateMachineBehaviour {

    float normalizedTime = 0;

	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        normalizedTime = stateInfo.normalizedTime;

        if(normalizedTime >= .99f)
        {
            animator.SetInteger("AttackState", 0);
        }
    }
}
