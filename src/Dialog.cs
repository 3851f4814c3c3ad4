using UnityEngine;
using System.Collections;

/// <summary>
/// A box that opens over activateDuration, stays until Deactivate and closes over
/// deactivateDuration. Subclasses draw it in OnDraw and hear of each step in the On methods.
/// </summary>
public abstract class Dialog : MonoBehaviour
{
	public Rect windowRect;
	public float activateDuration;
	public float deactivateDuration;

	private bool closed = true;

	void Start()
	{
		OnStart();
	}

	protected virtual void OnStart() { }
	protected virtual void OnActivated() { }
	protected virtual void OnDeactivated() { }
	protected virtual void OnDraw() { }

	public void Activate()
	{
		StartCoroutine(Open());
	}

	public void Deactivate()
	{
		StartCoroutine(Close());
	}

	// Coroutines, not Update or Invoke: subclasses have their own Update and cancel their Invokes.
	IEnumerator Open()
	{
		closed = false;
		yield return new WaitForSeconds(activateDuration);
		OnActivated();
	}

	IEnumerator Close()
	{
		yield return new WaitForSeconds(deactivateDuration);
		closed = true;
		OnDeactivated();
	}

	void OnGUI()
	{
		if (!closed)
			OnDraw();
	}
}
