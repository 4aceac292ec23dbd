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
		// From (-400, -300) to (200, 100) is 600 right and 400 up, hence UpRight.
		Assert.Equal("WalkUpRight", hero.getAnimationName());
		Assert.True(hero.transform.position.x > -400 && hero.transform.position.x < 200);
		Scene.run(hero);
		// Screen (1160, 640) minus the centre (960, 540) is world (200, 100).
		Assert.Equal(200, hero.transform.position.x);
		Assert.Equal(100, hero.transform.position.y);
		Assert.Equal(ActorStatus.Idle, hero.getStatus());
		Assert.Equal("StandRight", hero.getAnimationName());
		// Arriving makes one "step" event.
		Assert.Equal(new[] { "Start Heroe", "step" }, Recorder.events);

		// An object by name, to the right of the hero.
		hero.goTo("Llave");
		Scene.run(hero);
		Assert.Equal(new Vector2(300, 100), (Vector2)hero.transform.position);

		// A world point, straight down.
		hero.goTo(new Vector3(300, -200, 0));
		Scene.tick(hero, 3);
		// From (300, 100) to (300, -200) is straight down.
		Assert.Equal("WalkDown", hero.getAnimationName());
		Scene.run(hero);
		Assert.Equal(new Vector2(300, -200), (Vector2)hero.transform.position);
		Assert.Equal("StandDown", hero.getAnimationName());
		// Three walks make three steps.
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
		// Targets inside Roca end 1 unit outside the nearest side: 90 goes to 101, -90 to -101,
		// and 340 to 351.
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
			// A corner point is 1 below Roca's bottom (250) and 1 past a side (±100).
			if(p.y == 249 && (p.x == -101 || p.x == 101))
				corners++;
		}
		Assert.True(corners >= 2);
		Assert.Equal(new Vector2(400, 300), (Vector2)hero.transform.position);
	}

	[Fact]
	public void theBackgroundScalesSlowsPlacesAndLightsTheHeroAsItWalks(){
		var hero = Scene.build();
		var background = GameObject.Find("Fondo").GetComponent(typeof(Background)) as Background;
		// The hero's column, x = -400: the size falls from 1 at the bottom of the picture towards 0 at its top.
		for(var y = 0; y < 1080; y++)
			background.sizeMap.SetPixel(560, y, new Color(1 - y / 1080f, 0, 0));
		// Column 560 is x -400 + 960 and row 340 is y -200 + 540, the walk's end; only that pixel
		// is lit.
		background.lightMap.SetPixel(560, 340, new Color(0.25f, 0, 0));

		hero.goTo(new Vector3(-400, -200, 0));
		Scene.run(hero);
		// At y = -200, row 340: size 1 - 340/1080; z from y: (1080 - (-200 + 512)) / 540 * 100.
		Assert.Equal(69, hero.transform.localScale.x);
		Assert.Equal(69, hero.transform.localScale.y);
		Assert.Equal(205, hero.speed);
		Assert.Equal(-142, hero.transform.position.z);
		// With no setColor the light darkens white.
		Assert.Equal(0.75f, (hero.renderer as SpriteRenderer).color.g, 4);

		// setColor is the base from now on. Off the map the size is 0: the scale and speed stay, and the light is 0.
		hero.setColor(new Color(0.9f, 0.8f, 0.7f));
		// Column 660 is unpainted, so the size and light there are 0.
		hero.goTo(new Vector3(-300, -200, 0));
		Scene.run(hero);
		Assert.Equal(69, hero.transform.localScale.x);
		Assert.Equal(205, hero.speed);
		Assert.Equal(0.9f, (hero.renderer as SpriteRenderer).color.r, 4);

		hero.goTo(new Vector3(-400, -200, 0));
		Scene.run(hero);
		var color = (hero.renderer as SpriteRenderer).color;
		// The light's 0.25 comes off each channel: 0.9 − 0.25 = 0.65 and 0.7 − 0.25 = 0.45.
		Assert.Equal(0.65f, color.r, 4);
		Assert.Equal(0.45f, color.b, 4);
	}

	[Fact]
	public void waitHoldsTheQueueForItsSecondsSetInWaitsForItsTurnAndForceSetInMovesAtOnce(){
		var hero = Scene.build();
		hero.wait(1);
		hero.setIn("Llave");
		Scene.tick(hero, 20);
		// The hero has not moved: setIn waits behind the one-second wait, which is 30 frames.
		Assert.Equal(-400, hero.transform.position.x);
		// A frame to start the wait, a second of frames, a frame to set the hero in.
		Assert.InRange(20 + Scene.run(hero), 31, 33);
		Assert.Equal(new Vector2(300, 100), (Vector2)hero.transform.position);

		hero.wait(1);
		hero.forceSetIn("Roca");
		// The hero moves at once, while the queue still holds 2 tasks.
		Assert.Equal(new Vector2(0, 300), (Vector2)hero.transform.position);
		Assert.Equal(2, hero.totalTasks());
	}

	[Fact]
	public void lookTurnsTheHeroByTheAngleOrSidewaysToTalk(){
		var hero = Scene.build();
		// Llave lies 700 right and 400 up of the hero, so the hero faces UpRight; to talk it turns
		// to DownRight.
		hero.look("Llave", false);
		Scene.run(hero);
		Assert.Equal("StandUpRight", hero.getAnimationName());
		hero.look("Llave", true);
		Scene.run(hero);
		Assert.Equal("StandDownRight", hero.getAnimationName());

		hero.transform.position = new Vector3(400, 100, 0);
		hero.look("Llave", false);
		Scene.run(hero);
		// From (400, 100), Llave lies 100 to the left and level, so the hero faces Left, and
		// DownLeft to talk.
		Assert.Equal("StandLeft", hero.getAnimationName());
		hero.look("Llave", true);
		Scene.run(hero);
		Assert.Equal("StandDownLeft", hero.getAnimationName());
	}
}
