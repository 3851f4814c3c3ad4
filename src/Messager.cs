/*
 * Queues short on-screen messages in a Dialog. The first queued message activates the dialog; each
 * activation runs HandleActivated until a time limit or a forced message ends it, and
 * OnDeactivated then drops the finished message and reactivates if more are waiting. The static
 * helpers go through the lazily found instance, which OnEnable and OnDisable also set and clear.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Messager : Dialog
{
	private static Messager s_Instance;
	public static Messager instance
	{
		get 
		{
			if (s_Instance == null)
			{
				s_Instance = FindObjectOfType(typeof(Messager)) as Messager;
				if (s_Instance == null)
					Debug.Log("Error: There needs to be exactly one Messager in the scene.");				
			}
			return s_Instance;
		}
	}
	void OnDisable(){ s_Instance = null; }
	void OnEnable() { s_Instance = this; }
	
	// Placement
	public Rect oneLineBoxRect;
	public Rect twoLineBoxRect;
	
	// Multiple Messages
	private List<string> messages;
	
	// Timing
	private float activeTimer;
	
	// Forcing Messages
	private bool forcing;
	private string messageToForce;
	
	public static void Message(string message)
	{
		instance.AddMessage(message);
	}
	
	public static void Message(string message, bool force)
	{
		instance.AddMessage(message, force);
	}

	/// <summary>
	/// Displays a message unless that message is in the queue already.
	/// </summary>
	/// <param name='message'>
	/// Message.
	/// </param>
	public static void MessageIfUnique(string message)
	{
		instance.AddMessageIfUnique(message);
	}
	
	public static bool IsMessaging
	{
		// The queue includes the message on screen at index 0, so this stays true until the last
		// message is removed.
		get { return instance.messages != null && instance.messages.Count > 0; }
	}

	protected override void OnStart()
	{
		messages = new List<string>();
		
		windowRect = twoLineBoxRect;
		
		activateDuration = 0.25f;
		deactivateDuration = 0.25f;
	}

	private void AddMessage(string message)
	{
		messages.Add(message);
		// Only the first message activates the dialog; later ones wait for OnDeactivated to
		// advance the queue.
		if (messages.Count == 1)
			Activate();
	}

	private void AddMessageIfUnique(string newMessage)
	{
		bool messageExists = false;

		// Checks every queued message by exact string match, including the one on screen.
		foreach (string message in messages)
		{
			if (message == newMessage)
			{
				messageExists = true;
				break;
			}
		}

		if (!messageExists)
		{
			AddMessage(newMessage);
		}
	}

	private void AddMessage(string message, bool force)
	{
		// A forced message with nothing showing is simply queued; otherwise it waits in
		// messageToForce, and a second force before deactivation replaces it.
		if (force && messages.Count > 0)
		{
			forcing = true;
			messageToForce = message;
		}
		else
		{
			AddMessage(message);
		}
	}
	
	protected override void OnActivated()
	{
		StartCoroutine(HandleActivated());
	}
	
	protected override void OnDeactivated()
	{
		activeTimer = 0;
		
		StopCoroutine("HandleActivated");
		
		// A forced message discards everything pending and becomes the only entry, which is then
		// shown right away.
		if (forcing)
		{
			messages.Clear();
			messages.Add(messageToForce);
			forcing = false;
		}
		else if (messages.Count > 0)
		{
			messages.RemoveAt(0);
		}
		
		if (messages.Count > 0)
		{
			Activate();
		}
	}
	
	// If more than one message is queued up, leave the active message
	// up for 2 seconds, or until another message is forced.  
	// If there is only one message, make calls to the 3 second limit,
	// just to be safe.
	private IEnumerator HandleActivated()
	{
		for (;;)
		{
			bool shouldDeactivate = false;
			
			while (!shouldDeactivate)
			{
				activeTimer += Time.deltaTime;
				
				// Example: with a second message waiting, the first closes just after 2 s; shown
				// alone, it closes after 3 s.
				if (messages.Count > 1 && activeTimer > 2f)	shouldDeactivate = true;
				if (activeTimer > 3f)						shouldDeactivate = true;
				if (forcing)								shouldDeactivate = true;
				
				yield return 0;
			}
			
			Deactivate();
			
			yield break;
		}
	}
	
	protected override void OnDraw()
	{
		if (messages.Count > 0)
		{
			// A message containing a newline uses the two-line box.
			if (messages[0].Contains("\n"))
			{
				DrawTwoLineMessageBox(messages[0]);
			}
			else
			{
				DrawOneLineMessageBox(messages[0]);	
			}
		}
	}
	
	private void DrawOneLineMessageBox(string message)
	{
		GUI.Box(oneLineBoxRect, message, "onelinemessage");
	}
	
	private void DrawTwoLineMessageBox(string message)
	{
		GUI.Box(twoLineBoxRect, message, "twolinemessage");
	}
}
