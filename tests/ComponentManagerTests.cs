using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// ComponentManager: one behaviour per type, cancelable work, and the errors the units rely on.
public class ComponentManagerTests
{
	class Plain : MonoBehaviour { }
	class Work : Component { }
	class MoreWork : Component { }

	static ComponentManager NewManager()
	{
		Engine.Reset();
		return new GameObject("unit").AddComponent<ComponentManager>();
	}

	[Fact]
	public void OneBehaviourPerTypeAndMissingTypesThrow()
	{
		var manager = NewManager();
		manager.Add<Work>();
		Assert.Same(manager, manager.Get<Work>().components);
		Assert.Equal("Already added!", Assert.Throws<Exception>(() => manager.Add<Work>()).Message);
		Assert.Equal("Does not exist!", Assert.Throws<Exception>(() => manager.Get<MoreWork>()).Message);
		Assert.Throws<Exception>(() => manager.Remove<MoreWork>());
		Assert.Throws<Exception>(() => manager.Remove(manager.gameObject.AddComponent<MoreWork>()));
		Assert.Throws<Exception>(() => manager.GetRigidbody());
		Assert.Throws<Exception>(() => manager.GetAnimation());

		// A behaviour that is not a unit Component is put on the object but never registered.
		manager.Add<Plain>();
		Assert.NotNull(manager.GetComponent<Plain>());
		Assert.False(manager.Has<Plain>());

		// Registering an instance under its own type lets the dictionary's error through.
		var extra = manager.gameObject.AddComponent<Work>();
		Assert.Throws<ArgumentException>(() => manager.Add((MonoBehaviour)extra));
	}

	[Fact]
	public void CancelRemovesOnlyCancelableWork()
	{
		var manager = NewManager();
		manager.AddCancelable<Work>();
		manager.Add<MoreWork>();
		Assert.True(manager.HasCancelableComponents());

		manager.Cancel();
		Assert.False(manager.Has<Work>());
		Assert.True(manager.Has<MoreWork>());
		Assert.False(manager.HasCancelableComponents());

		// A cancelable type removed by hand leaves no stale entry behind.
		manager.AddCancelable<Work>();
		manager.Remove<Work>();
		Assert.False(manager.HasCancelableComponents());
		manager.AddCancelable<Work>();
		Assert.True(manager.Has<Work>());
	}
}
