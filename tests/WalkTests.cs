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

	// The scene's obstacle "Roca" stands under "colliders": x from -100 to 100, y from 250 to 350.
	static bool inRoca(Vector3 p){
		return p.x >= -100 && p.x <= 100 && p.y >= 250 && p.y <= 350;
	}

	[Fact]
	public void aTargetInsideAColliderStopsJustOutsideItsNearestSide(){
		var hero = Scene.build();
		hero.transform.position = new Vector3(400, 300, 0);
		hero.goTo(new Vector3(90, 300, 0));
		Scene.run(hero);
		Assert.Equal(new Vector2(101, 300), (Vector2)hero.transform.position);

		hero.transform.position = new Vector3(-400, 300, 0);
		hero.goTo(new Vector3(-90, 300, 0));
		Scene.run(hero);
		Assert.Equal(new Vector2(-101, 300), (Vector2)hero.transform.position);

		hero.transform.position = new Vector3(0, 450, 0);
		hero.goTo(new Vector3(0, 340, 0));
		Scene.run(hero);
		Assert.Equal(new Vector2(0, 351), (Vector2)hero.transform.position);
	}

	[Fact]
	public void aPathAcrossAnObstacleGoesRoundItsCornersToTheTarget(){
		var hero = Scene.build();
		hero.transform.position = new Vector3(-400, 300, 0);
		hero.goTo(new Vector3(400, 300, 0));
		var corners = 0;
		while(hero.totalTasks() > 0){
			Scene.tick(hero);
			var p = hero.transform.position;
			Assert.False(inRoca(p), "walked into the obstacle at " + p.x + "," + p.y);
			if(p.y == 249 && (p.x == -101 || p.x == 101))
				corners++;
		}
		Assert.True(corners >= 2);
		Assert.Equal(new Vector2(400, 300), (Vector2)hero.transform.position);
	}
}
