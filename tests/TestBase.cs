using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in and the game keep static state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Every test starts from an empty engine, with the example's scenes registered.
/// </summary>
public abstract class TestBase
{
	protected TestBase()
	{
		Engine.Reset();
		EventManager.ClearManager();
		// A fresh game starts with the lives window closed (Engine.Reset sends no OnDestroy).
		LivesEndWindow.isActive = false;
		Scenes.Register();
	}

	protected static bool Logged(string line)
	{
		return Engine.log.Any(l => l.Contains(line));
	}
}
