using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class MessagerTests
{
	static void Scene()
	{
		Engine.Reset();
		new GameObject("+Managers").AddComponent(typeof(Messager));
		Engine.Frame();
	}

	static bool Shows(string text) { return Engine.drawn.Contains(text); }

	[Fact]
	public void MessagesOpenOneAtATimeAndWait()
	{
		Scene();
		Messager.Message("first");
		Messager.Message("second");
		Messager.MessageIfUnique("second");
		Engine.Seconds(2.1f);
		Assert.True(Shows("first"));
		Assert.True(Messager.IsMessaging);
		// Two seconds with another waiting, a quarter to close, a quarter to open.
		Engine.Seconds(0.5f);
		Assert.True(Shows("second"));
		// Alone, the second stays three seconds, and the repeat was never queued.
		Engine.Seconds(2.9f);
		Assert.True(Shows("second"));
		Engine.Seconds(1);
		Assert.False(Shows("second"));
		Assert.False(Messager.IsMessaging);
	}

	[Fact]
	public void ForcedMessageReplacesTheQueue()
	{
		Scene();
		Messager.Message("first");
		Messager.Message("second");
		Engine.Seconds(0.5f);
		Messager.Message("forced", true);
		Engine.Seconds(0.6f);
		Assert.True(Shows("forced"));
		Assert.False(Shows("first"));
		// The queued second message went with the forced one's arrival.
		Engine.Seconds(4);
		Assert.False(Messager.IsMessaging);
	}
}
