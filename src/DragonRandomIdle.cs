/*
 * On each state entry, sets IdleIndex randomly to 0, 1, 2 or 3.
 */
using UnityEngine;

public class DragonRandomIdle : StateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetInteger("IdleIndex", Random.Range(0, 4));
    }
}
