/*
 * On entering this animator state in play mode, destroys the whole GameObject or only its
 * Animator.
 */
using UnityEngine;

public class AnimatorDestroyer : StateMachineBehaviour
{
	public bool DestroyGameobject;
	
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if(Application.isPlaying)
		{
			if(DestroyGameobject)
			{
				Destroy(animator.gameObject);
			}
			else
			{
				Destroy(animator);
			}
		}
	}
}
