/*
 * Drives the hero from Scene.build, and a two-part ogre, frame by frame with Scene.tick and
 * Scene.run. The tests check the animations its Animators play and how long they keep it busy, the
 * callback script's calls, the controllers loaded when its size changes, queued rescaling,
 * collision, height and inventory.
 */
using UnityEngine;
using Xunit;

public class ActorTests {

	// An actor of many parts, each with its Animator: "Cabeza" 50 high, "Cuerpo" 150 high drawn twice as tall.
	static Actor ogre(){
		var root = Scene.add("Ogro", 200, -100, typeof(Actor));
		foreach(var part in new[] { "Cabeza", "Cuerpo" }){
			var go = Scene.add(part, 200, -100, typeof(SpriteRenderer), typeof(Animator));
			(go.renderer as SpriteRenderer).sprite = Scene.blank(80, part == "Cabeza" ? 50 : 150);
			// Parenting keeps world positions, so GetComponentsInChildren from the root reaches
			// both parts' Animators.
			go.transform.parent = root.transform;
		}
		GameObject.Find("Cuerpo").transform.localScale = new Vector3(1, 2, 1);
		var actor = root.GetComponent(typeof(Actor)) as Actor;
		actor.Awake();
		return actor;
	}

	static RuntimeAnimatorController controller(string path){
		// A fresh asset under the path, so Assert.Same can check that the actor loaded exactly
		// this one.
		return (Resources.assets[path] = new RuntimeAnimatorController()) as RuntimeAnimatorController;
	}

	[Fact]
	public void playAnimationIsNamedAndBusyUntilItEndsAndDestroyingTheActorStopsItsAnimations(){
		var hero = Scene.build();
		var animator = hero.GetComponent(typeof(Animator)) as Animator;
		hero.playAnimation("Wave");
		Assert.Equal("Wave", hero.getAnimationName());
		Assert.Equal("Wave", animator.stateName);
		// With deltaTime 1/30 and the Wave clip 0.5 long, 14 frames reach 0.467 s, short of the
		// clip, and two more reach 0.533 s, past it.
		Scene.tick(hero, 14);
		Assert.True(hero.isBusy());
		Scene.tick(hero, 2);
		Assert.False(hero.isBusy());

		Object.Destroy(hero.gameObject);
		Assert.Null(GameObject.Find("Heroe"));
		// The test expects the controller to reach no Animator now, as once
		// AnimationController.destroy empties its list, so the state stays Wave.
		hero.getAnimationController().playAnimation("TakeDownLeft");
		Assert.Equal("Wave", animator.stateName);
	}

	[Fact]
	public void directionAndStatusPlayTheirAnimations(){
		var hero = Scene.build();
		hero.setDirection(ActorDirection.UpLeft);
		Assert.Equal("StandUpLeft", hero.getAnimationName());
		hero.setStatus(ActorStatus.Walking);
		Assert.Equal("WalkUpLeft", hero.getAnimationName());
		// False turns the actor without replaying; setIdle then plays the new direction's stand
		// animation.
		hero.setDirection(ActorDirection.Left, false);
		Assert.Equal("WalkUpLeft", hero.getAnimationName());
		hero.setIdle();
		Assert.Equal("StandLeft", hero.getAnimationName());
		Assert.Equal("StandLeft", (hero.GetComponent(typeof(Animator)) as Animator).stateName);
	}

	[Fact]
	public void theCallbackScriptIsMadeAtAwakeUpdatedEachFrameAndNotified(){
		var hero = Scene.build("Recorder");
		// build clears Recorder's statics, so Start ran once, while the hero woke.
		Assert.Equal(new[] { "Start Heroe" }, Recorder.events);
		Scene.tick(hero, 3);
		Assert.Equal(3, Recorder.updates);
		hero.notifyEvent("abre", 5);
		hero.notifyAnima("golpe");
		Assert.Equal(new[] { "Start Heroe", "abre 5", "golpe" }, Recorder.events);
	}

	[Fact]
	public void changeSizeSwapsTheControllersAndDropsTheCopiesTheNextFrame(){
		var hero = Scene.build();
		var big = controller("Animaciones/1080/Actores/Heroe/Big/Heroe");
		var animator = hero.GetComponent(typeof(Animator)) as Animator;
		hero.changeSize("Big");
		Assert.Same(big, animator.runtimeAnimatorController);
		Assert.False((hero.renderer as SpriteRenderer).enabled);
		Assert.NotNull(GameObject.Find("HeroeCopy"));
		Scene.tick(hero);
		Assert.Null(GameObject.Find("HeroeCopy"));
		Assert.True((hero.renderer as SpriteRenderer).enabled);

		// Barefoot in the caravan until the boots are on.
		var barefoot = controller("Animaciones/1080/Actores/HeroeDescalzo/Med/HeroeDescalzo");
		var med = controller(Scene.controllerPath);
		Application.loadedLevelName = "HabitacionCaravana";
		hero.changeAnimationSheet("Med", true);
		Assert.Same(barefoot, animator.runtimeAnimatorController);
		// build nulls botasPuestas, so the barefoot sheet applied in this level; true restores the
		// hero's own Med sheet.
		AppObject.setVar("botasPuestas", true);
		hero.changeSize("Med");
		Assert.Same(med, animator.runtimeAnimatorController);

		var ogro = ogre();
		var head = controller("Animaciones/1080/Actores/Ogro/Big/Cabeza/Cabeza");
		var body = controller("Animaciones/1080/Actores/Ogro/Big/Cuerpo/Cuerpo");
		var scene = GameObject.Find("Scene").transform;
		ogro.changeSize("Big");
		Assert.Same(head, (GameObject.Find("Cabeza").GetComponent(typeof(Animator)) as Animator).runtimeAnimatorController);
		Assert.Same(body, (GameObject.Find("Cuerpo").GetComponent(typeof(Animator)) as Animator).runtimeAnimatorController);
		// Scene is empty when built, so these two are copies of the ogre's parts.
		Assert.Equal(2, scene.GetComponentsInChildren(typeof(SpriteRenderer)).Length);
		Assert.False(GameObject.Find("Cuerpo").renderer.enabled);
		Scene.tick(ogro);
		Assert.Empty(scene.GetComponentsInChildren(typeof(SpriteRenderer)));
		Assert.True(GameObject.Find("Cuerpo").renderer.enabled);
	}

	[Fact]
	public void redimScalesANamedObjectAndSetsItsDepth(){
		var hero = Scene.build();
		hero.redim("Llave", 3);
		var key = GameObject.Find("Llave").transform;
		// redim is queued: the scale stays 1 until Scene.run works it off.
		Assert.Equal(1, key.localScale.x);
		Scene.run(hero);
		Assert.Equal(new Vector3(3, 3, 1), key.localScale);
		Assert.Equal(-3, key.position.z);
	}

	[Fact]
	public void collisionHeightAndInventoryOfTheActor(){
		var hero = Scene.build();
		var door = Scene.add("Puerta", -330, -300, typeof(BoxCollider), typeof(Collisionable));
		(door.collider as BoxCollider).size = new Vector3(50, 50, 10);
		// The hero's box spans x −450 to −350; the 50-wide door at −330 spans −355 to −305,
		// overlapping its right edge; at −300 it spans −325 to −275, 25 clear.
		Assert.Equal(CollisionDir.Right, hero.checkCollision());
		door.transform.position = new Vector3(-300, -300, 0);
		Assert.Equal(CollisionDir.No, hero.checkCollision());

		Assert.Equal(200, hero.getHeight());
		// The ogre's 300 is its body's 150-high sprite scaled by 2; the hero's 200 is its sprite's
		// height.
		Assert.Equal(300, ogre().getHeight());

		var inventory = hero.getInventory();
		hero.setInventory(null);
		Assert.Same(inventory, hero.getInventory());
	}
}
