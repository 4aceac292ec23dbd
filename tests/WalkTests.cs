using UnityEngine;
using Xunit;

public class WalkTests {

	[Fact]
	public void goToReachesTheTargetFrameByFrameAndEndsIdleWithAStep(){
		var hero = Scene.build("Recorder");

		// A screen point: the camera shows world (0,0) at the screen's centre.
		hero.goTo(1160, 640);
		Scene.tick(hero, 3);
		Assert.Equal(ActorStatus.Walking, hero.getStatus());
		Assert.Equal("WalkUpRight", hero.getAnimationName());
		Assert.True(hero.transform.position.x > -400 && hero.transform.position.x < 200);
		Scene.run(hero);
		Assert.Equal(200, hero.transform.position.x);
		Assert.Equal(100, hero.transform.position.y);
		Assert.Equal(ActorStatus.Idle, hero.getStatus());
		Assert.Equal("StandRight", hero.getAnimationName());
		Assert.Equal(new[] { "Start", "step" }, Recorder.events);

		// An object by name, to the right of the hero.
		hero.goTo("Llave");
		Scene.run(hero);
		Assert.Equal(new Vector2(300, 100), (Vector2)hero.transform.position);

		// A world point, straight down.
		hero.goTo(new Vector3(300, -200, 0));
		Scene.tick(hero, 3);
		Assert.Equal("WalkDown", hero.getAnimationName());
		Scene.run(hero);
		Assert.Equal(new Vector2(300, -200), (Vector2)hero.transform.position);
		Assert.Equal("StandDown", hero.getAnimationName());
		Assert.Equal(3, Recorder.events.FindAll(e => e == "step").Count);
	}
}
