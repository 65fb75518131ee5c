/*
 * Base for menu badges: subclasses hook events in setUp, unhook them in tearDown, and override
 * ShouldShowNotification. Any call to update marks the badge dirty, so the next frame recomputes
 * visibility and raises OnUpdate.
 */
using System;
using UnityEngine;

public class MenuNotification<T> : MonoBehaviour
{
	public Action OnUpdate;

	[SerializeField] private Animator animator;

	private bool isDirty = true;

	protected virtual void Start()
	{
		setUp();

		update();
	}

	private void OnDestroy()
	{
		tearDown();
	}

	protected virtual void setUp()
	{
	}

	protected virtual void tearDown()
	{
	}

	protected void update(T t) => update();

	protected void update()
	{
		isDirty = true;
		// Update does not run on an inactive GameObject. Without an animator, the object is
		// therefore reactivated here when it should show, so the dirty flag gets processed.
		if (animator == null && !gameObject.activeSelf && ShouldShowNotification) gameObject.SetActive(true);
	}

	private void Update()
	{
		if (isDirty)
		{
			isDirty = false;
			setVisible(ShouldShowNotification);
			notifyUpdate();
		}
	}

	private void notifyUpdate()
	{
		if (OnUpdate != null) OnUpdate();
	}

	private void setVisible(bool visible)
	{
		if (animator != null)
		{
			animator.SetBool("Visible", visible);
		}
		else
		{
			gameObject.SetActive(visible);
		}
	}

	public virtual bool ShouldShowNotification
	{
		get { return false; }
	}
}
