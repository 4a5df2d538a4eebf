/*
 * Base for 2D trigger zones that put subclass actions behind a list of requirements. OnEnter areas
 * forward enter and exit events. Stay areas forward stay events, optionally only after a collider
 * has been inside for stayTime. In the editor it draws box colliders as tinted cubes and can snap
 * a selected area's position and scale to a half-unit grid.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;

public enum TriggerType { OnEnter, Stay }

[RequireComponent(typeof(Collider2D))]
public abstract class TriggerArea : SerializedMonoBehaviour
{
	public List<ITriggerRequirement> triggerRequirements;
	public Color areaColor = new Color(0, 1, 0, 0.5f);
	public TriggerType triggerType;
	/// <summary>
	/// Starts at float.MaxValue so no non-negative stay delay can elapse before an enter is
	/// recorded.
	/// </summary>
	private float enterTime = float.MaxValue;
	public float stayTime = -1;

	private Collider2D trigger_;
	private Collider2D trigger
	{
		get
		{
			if(trigger_ == null)
				trigger_ = this.GetComponent<Collider2D>();
			return trigger_;
		}
	}

	public bool fitPosition;

	/// <summary>
	/// A null list counts as met, and every requirement is checked even after one fails.
	/// </summary>
	protected bool requirementsAreMet
	{
		get
		{
			bool allRequirements = true;

			if(triggerRequirements != null)
			{
				foreach(var requirement in triggerRequirements)
				{
					if(!requirement.CheckRequirement())
						allRequirements = false;
				}
			}

			return allRequirements;
		}
	}

	private void OnTriggerEnter2D(Collider2D collider)
	{
		enterTime = Time.time;
		if(triggerType == TriggerType.OnEnter && requirementsAreMet)
			OnTriggerEnterAction(collider);
	}

	private void OnTriggerExit2D(Collider2D collider)
	{
		enterTime = Time.time;
		if(triggerType == TriggerType.OnEnter && requirementsAreMet)
			OnTriggerExitAction(collider);
	}

	private void OnTriggerStay2D(Collider2D collider)
	{
		if(triggerType == TriggerType.Stay)
		{
			// A negative stayTime fires on every stay callback; with 2 and an enter at 10 seconds,
			// it fires once Time.time passes 12.
			if(stayTime < 0 || Time.time - enterTime > stayTime)
			{
				if(requirementsAreMet)
					OnTriggerStayAction(collider);
			}
		}
	}

	protected virtual void OnTriggerStayAction(Collider2D collider) { }
	protected virtual void OnTriggerEnterAction(Collider2D collider) { }
	protected virtual void OnTriggerExitAction(Collider2D collider) { }

	protected virtual void OnDrawGizmos()
	{
		if(Application.isEditor && trigger.GetType() == typeof(BoxCollider2D))
		{
			Gizmos.color = areaColor;
			var trigger = this.GetComponent<BoxCollider2D>();
			// Uses local scale, so a parent's scale is not reflected in the drawn size.
			var size = new Vector3(trigger.size.x * transform.localScale.x, trigger.size.y * transform.localScale.y, 0.2f);
			Gizmos.DrawCube(transform.position + (Vector3)trigger.offset, size);
		}
	}

	private void OnDrawGizmosSelected()
	{
		if(Application.isPlaying == false && fitPosition)
		{
			// Rounds each value to the nearest 0.5, so an x of 1.3 becomes 1.5.
			transform.position = new Vector3(Mathf.Round(transform.position.x / 0.5f) * 0.5f, Mathf.Round(transform.position.y / 0.5f) * 0.5f, Mathf.Round(transform.position.z / 0.5f) * 0.5f);
			transform.localScale = new Vector3(Mathf.Round(transform.localScale.x / 0.5f) * 0.5f, Mathf.Round(transform.localScale.y / 0.5f) * 0.5f, Mathf.Round(transform.localScale.z / 0.5f) * 0.5f);
		}
	}
}
