/*
 * Rotates nine child sprites in a staggered opening and, on Hide, a staggered closing. Start finds
 * the children, wraps each as an action target and rotates each to a fixed angle after a delay.
 * Every move is a 0.5 s ActionRotateTo inside an elastic ease, and OnDestroy stops whatever is
 * still running on the nine targets.
 */
using UnityEngine;
using Alpha;

public class RevolutionAnimation : UnityObject {
#region Fields
	/// <summary>
	/// All nine fields are set only in Start, so Hide and OnDestroy depend on Start having run
	/// first.
	/// </summary>
	private ActionTk2dBaseSpriteTarget R1;
	private ActionTk2dBaseSpriteTarget L1;
	private ActionTk2dBaseSpriteTarget R2;
	private ActionTk2dBaseSpriteTarget L2;
	private ActionTk2dBaseSpriteTarget R3;
	private ActionTk2dBaseSpriteTarget L3;
	private ActionTk2dBaseSpriteTarget R4;
	private ActionTk2dBaseSpriteTarget L4;
	private ActionTk2dBaseSpriteTarget L5;
#endregion
	
	/// <summary>
	/// The object needs children named exactly R1–R4 and L1–L5, each with a tk2dSprite. If one is
	/// missing, FindChild returns null, the GetComponent call throws, and the later fields stay
	/// unset.
	/// </summary>
	private void Start() {
		//--
			
		R1 = new ActionTk2dBaseSpriteTarget(transform.FindChild("R1").GetComponent<tk2dSprite>());
		L1 = new ActionTk2dBaseSpriteTarget(transform.FindChild("L1").GetComponent<tk2dSprite>());
		R2 = new ActionTk2dBaseSpriteTarget(transform.FindChild("R2").GetComponent<tk2dSprite>());
		L2 = new ActionTk2dBaseSpriteTarget(transform.FindChild("L2").GetComponent<tk2dSprite>());
		R3 = new ActionTk2dBaseSpriteTarget(transform.FindChild("R3").GetComponent<tk2dSprite>());
		L3 = new ActionTk2dBaseSpriteTarget(transform.FindChild("L3").GetComponent<tk2dSprite>());
		R4 = new ActionTk2dBaseSpriteTarget(transform.FindChild("R4").GetComponent<tk2dSprite>());
		L4 = new ActionTk2dBaseSpriteTarget(transform.FindChild("L4").GetComponent<tk2dSprite>());
		L5 = new ActionTk2dBaseSpriteTarget(transform.FindChild("L5").GetComponent<tk2dSprite>());
		
		//--
		
		R1.RunAction(new ActionSequence(
			new ActionDelay(0.3f),
			new ActionEaseElasticOut(new ActionRotateTo(new Vector3(0f, 0f, -110f), 0.5f), 0.7853982f)
		));
		
		// Pairs move together, 0.1 s apart: R1/L1 at 0.3 s, R2/L2 at 0.4 s, R3/L3 at 0.5 s, R4/L4
		// at 0.6 s, and L5 alone at 0.7 s. The last rotation ends about 1.2 s after Start.
		L1.RunAction(new ActionSequence(
			new ActionDelay(0.3f),
			new ActionEaseElasticOut(new ActionRotateTo(new Vector3(0f, 0f, 0f), 0.5f), 0.7853982f)
		));
		
		//--
		
		R2.RunAction(new ActionSequence(
			new ActionDelay(0.4f),
			new ActionEaseElasticOut(new ActionRotateTo(new Vector3(0f, 0f, 113f), 0.5f), 0.7853982f)
		));
		
		L2.RunAction(new ActionSequence(
			new ActionDelay(0.4f),
			new ActionEaseElasticOut(new ActionRotateTo(new Vector3(0f, 0f, 88f), 0.5f), 0.7853982f)
		));
		
		//--
		
		R3.RunAction(new ActionSequence(
			new ActionDelay(0.5f),
			new ActionEaseElasticOut(new ActionRotateTo(new Vector3(0f, 0f, 0f), 0.5f), 0.7853982f)
		));
		
		L3.RunAction(new ActionSequence(
			new ActionDelay(0.5f),
			new ActionEaseElasticOut(new ActionRotateTo(new Vector3(0f, 0f, -143f), 0.5f), 0.7853982f)
		));
		
		//--
		
		R4.RunAction(new ActionSequence(
			new ActionDelay(0.6f),
			new ActionEaseElasticOut(new ActionRotateTo(new Vector3(0f, 0f, 0f), 0.5f), 0.7853982f)
		));
		
		L4.RunAction(new ActionSequence(
			new ActionDelay(0.6f),
			new ActionEaseElasticOut(new ActionRotateTo(new Vector3(0f, 0f, 0f), 0.5f), 0.7853982f)
		));
		
		//--
		
		L5.RunAction(new ActionSequence(
			new ActionDelay(0.7f),
			new ActionEaseElasticOut(new ActionRotateTo(new Vector3(0f, 0f, 0f), 0.5f), 0.7853982f)
		));
	}
	
	/// <summary>
	/// Reverses the order: L5 starts at 0.3 s and R1/L1 at 0.7 s, using an elastic-in ease with the
	/// negated parameter. The targets are absolute angles, so the end pose does not depend on how
	/// far the opening got.
	/// </summary>
	public void Hide() {
		L5.RunAction(new ActionSequence(
			new ActionDelay(0.3f),
			new ActionEaseElasticIn(new ActionRotateTo(new Vector3(0f, 0f, 69f), 0.5f), -0.7853982f)
		));
		
		R4.RunAction(new ActionSequence(
			new ActionDelay(0.4f),
			new ActionEaseElasticIn(new ActionRotateTo(new Vector3(0f, 0f, 56f), 0.5f), -0.7853982f)
		));
		
		L4.RunAction(new ActionSequence(
			new ActionDelay(0.4f),
			new ActionEaseElasticIn(new ActionRotateTo(new Vector3(0f, 0f, 308f), 0.5f), -0.7853982f)
		));
		
		R3.RunAction(new ActionSequence(
			new ActionDelay(0.5f),
			new ActionEaseElasticIn(new ActionRotateTo(new Vector3(0f, 0f, 67f), 0.5f), -0.7853982f)
		));
		
		L3.RunAction(new ActionSequence(
			new ActionDelay(0.5f),
			new ActionEaseElasticIn(new ActionRotateTo(new Vector3(0f, 0f, 309f), 0.5f), -0.7853982f)
		));
		
		
		R2.RunAction(new ActionSequence(
			new ActionDelay(0.6f),
			new ActionEaseElasticIn(new ActionRotateTo(new Vector3(0f, 0f, 341f), 0.5f), -0.7853982f)
		));
		
		L2.RunAction(new ActionSequence(
			new ActionDelay(0.6f),
			new ActionEaseElasticIn(new ActionRotateTo(new Vector3(0f, 0f, 357f), 0.5f), -0.7853982f)
		));
		
		
		R1.RunAction(new ActionSequence(
			new ActionDelay(0.7f),
			new ActionEaseElasticIn(new ActionRotateTo(new Vector3(0f, 0f, 2), 0.5f), -0.7853982f)
		));
		
		L1.RunAction(new ActionSequence(
			new ActionDelay(0.7f),
			new ActionEaseElasticIn(new ActionRotateTo(new Vector3(0f, 0f, 127), 0.5f), -0.7853982f)
		));
	}
	
	/// <summary>
	/// Stops every target's actions so none keeps running after this object is destroyed.
	/// </summary>
	private void OnDestroy() {
		R1.StopAllActions();
		L1.StopAllActions();
		R2.StopAllActions();
		L2.StopAllActions();
		R3.StopAllActions();
		L3.StopAllActions();
		R4.StopAllActions();
		L4.StopAllActions();
		L5.StopAllActions();
	}
}
