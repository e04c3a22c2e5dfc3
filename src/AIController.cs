/*
 * Base for AI characters: RequireComponent guarantees the three sibling components exist, and
 * Awake fills any Inspector reference left empty from them.
 */
using UnityEngine;


[RequireComponent(typeof(allalor.conman.ai.StateMachine))]
[RequireComponent(typeof(ConventionMover))]
[RequireComponent(typeof(AnimationSystem))]
public abstract class AIController : MonoBehaviour
{
	public AnimationSystem AnimationSystem;
	public ConventionMover ConventionMover;
	public allalor.conman.ai.StateMachine StateMachine;

	void Awake()
	{
		if (!AnimationSystem)
		{
			AnimationSystem = GetComponent<AnimationSystem>();
		}
		if (!ConventionMover)
		{
			ConventionMover = GetComponent<ConventionMover>();
		}
		if (!StateMachine)
		{
			StateMachine = GetComponent<allalor.conman.ai.StateMachine>();
		}
	}

	public void RemoveFromConvention()
	{
		// Destroys the whole GameObject, so its sibling components go too.
		Destroy(this.gameObject);
	}
}
