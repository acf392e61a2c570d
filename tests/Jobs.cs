using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

// The tests share one engine: each loads "Main" through the start and leaves what it changed as a
// later test needs it.
public class Jobs {
	[Fact]
	public void LaunchShowsHomeAfterAFewTenthsOfASecond () {
		Engine.levels["Main"] = MainScene.Build;
		Application.LoadLevel ("Main");
		Engine.Run (0.25f);
		Assert.Null (MenuManager.instance.currentScreen);
		Engine.Run (0.1f);
		Assert.Equal ("Home", MenuManager.instance.currentScreen);
		Assert.True (MenuManager.instance.screens["Home"].gc.activeSelf);
		Assert.False (MenuManager.instance.screens["Hud"].gc.activeSelf);
	}
}
