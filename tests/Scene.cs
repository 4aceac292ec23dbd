using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The scene, Time and AppObject are static, as in Unity: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The scene, built in code as the game's scene would hold it, with the hero
// awake. What the test before left is destroyed first.
public static class Scene {

	public const string controllerPath = "Animaciones/1080/Actores/Heroe/Med/Heroe";

	public static Actor build(string callbackClass = null){
		// FindObjectsOfType returns an array, so destroying while iterating leaves it whole; a
		// child already gone with its parent is skipped by Destroy.
		foreach(Transform t in UnityEngine.Object.FindObjectsOfType(typeof(Transform)))
			UnityEngine.Object.Destroy(t.gameObject);
		Resources.assets.Clear();
		Time.time = 0;
		// This makes 30 frames a second, so the 1800-frame limits below are a minute.
		Time.deltaTime = 1 / 30f;
		Application.loadedLevelName = "";
		// These game vars outlive a scene, so each is cleared here.
		AppObject.setVar("closeDirection", null);
		AppObject.setVar("botasPuestas", null);
		AppObject.setVar("llaveCogido", null);
		AppObject.setGameStatus(GameStatus.Playing);
		Recorder.events.Clear();
		Recorder.updates = 0;

		var controller = new RuntimeAnimatorController();
		// The tests count on these lengths: TakeDownLeft 1 s, Wave 0.5 s.
		controller.animationClips = new AnimationClip[] { new AnimationClip { name = "TakeDownLeft", length = 1 }, new AnimationClip { name = "Wave", length = 0.5f } };
		Resources.assets[controllerPath] = controller;
		Resources.assets["Items/llave"] = new Sprite();

		// orthographicSize is half the visible height: 540 shows 1080 units, one per pixel of the
		// 1080-high background.
		add("Camera", 0, 0, typeof(Camera)).camera.orthographicSize = 540;
		var background = add("Fondo", 0, 0, typeof(SpriteRenderer), typeof(Background)).GetComponent(typeof(Background)) as Background;
		(background.renderer as SpriteRenderer).sprite = blank(1920, 1080);
		background.sizeMap = new Texture2D(1920, 1080);
		background.lightMap = new Texture2D(1920, 1080);
		// Roca is centred at (0, 300), 200 × 100, so it spans x -100 to 100 and y 250 to 350, on
		// layer 13.
		box("Roca", 0, 300, 200, 100).transform.parent = add("colliders", 0, 0).transform;

		add("InventoryButton", 0, 0, typeof(SpriteRenderer), typeof(InventoryButton));
		var gui = add("GUI", 0, 0, typeof(GUIController)).GetComponent(typeof(GUIController)) as GUIController;
		gui.inventoryPanel = add("InventoryPanel", 0, 0);
		gui.inventoryPanel.transform.parent = gui.transform;
		// Awake comes after inventoryPanel is set.
		gui.Awake();
		(add("Llave", 300, 100, typeof(SpriteRenderer), typeof(ItemInterface)).GetComponent(typeof(ItemInterface)) as ItemInterface).internalID = "llave";

		// x 48000 is where the close-up rests; sayOff brings it to ±425 and back.
		var closeUp = add("closeUp", 48000, 0);
		var first = add("closeUpFirst", 0, 0, typeof(SpriteRenderer), typeof(closeupInterface));
		(first.GetComponent(typeof(closeupInterface)) as closeupInterface).left = blank(10, 10);
		(first.GetComponent(typeof(closeupInterface)) as closeupInterface).right = blank(10, 10);
		first.transform.parent = closeUp.transform;
		add("closeUpSecond", 0, 0, typeof(SpriteRenderer)).transform.parent = closeUp.transform;
		add("BackgroundFade", 0, 0, typeof(SpriteRenderer));
		// Alpha 0 makes the close-up and the fade start out unseen.
		foreach(var faded in new[] { "closeUpFirst", "closeUpSecond", "BackgroundFade" })
			GameObject.Find(faded).renderer.material.color = new Color(0, 0, 0, 0);
		// changeSize puts its copies under "Scene".
		add("Scene", 0, 0);

		// The hero stands at (-400, -300) with a 100 × 200 box, so its head is at y -100.
		var heroObject = add("Heroe", -400, -300, typeof(SpriteRenderer), typeof(Animator), typeof(AudioSource), typeof(BoxCollider), typeof(Actor));
		(heroObject.renderer as SpriteRenderer).sprite = blank(100, 200);
		(heroObject.collider as BoxCollider).size = new Vector3(100, 200, 10);
		var hero = heroObject.GetComponent(typeof(Actor)) as Actor;
		hero.speed = 300;
		hero.inventory = new Inventory();
		hero.animationFile = controllerPath;
		hero.callbackClass = callbackClass;
		// Awake comes last, once every field it reads is set.
		hero.Awake();
		return hero;
	}

	public static GameObject add(string name, float x, float y, params Type[] components){
		var go = new GameObject(name);
		go.transform.position = new Vector3(x, y, 0);
		foreach(var type in components)
			go.AddComponent(type);
		return go;
	}

	// An obstacle: a box on layer 13.
	public static GameObject box(string name, float x, float y, float width, float height){
		var go = add(name, x, y, typeof(BoxCollider));
		// Layer 13 is where the hero's walk sees obstacles, in Physics.Linecast's mask.
		go.layer = 13;
		(go.collider as BoxCollider).size = new Vector3(width, height, 10);
		return go;
	}

	public static Sprite blank(int width, int height){
		return new Sprite { texture = new Texture2D(width, height) };
	}

	// One frame of the host: the clock moves on and the actor updates.
	public static void tick(Actor actor, int frames = 1){
		for(var i = 0; i < frames; i++){
			// The clock moves before Update, so the first frame sees time 1/30.
			Time.time += Time.deltaTime;
			actor.Update();
		}
	}

	// Frames until the test's condition holds; fails past a minute of frames.
	public static void tickUntil(Actor actor, Func<bool> done){
		for(var frames = 0; !done(); frames++){
			// 1800 frames at 30 a second are 60 s.
			Assert.True(frames < 1800, "the condition never held");
			tick(actor);
		}
	}

	// Frames until the actor's queue is empty; fails past a minute of frames.
	public static int run(Actor actor){
		var frames = 0;
		while(actor.totalTasks() > 0){
			// A run that would need 1800 frames or more fails.
			Assert.True(++frames < 1800, "the queue did not empty");
			tick(actor);
		}
		// Zero when the queue was already empty.
		return frames;
	}
}

// The per-actor script that a test's scene names: it records what the actor tells it.
public class Recorder : CallbackClass {

	public static List<string> events = new List<string>();

	public static int updates;

	public override void Start(){ events.Add("Start " + this.parent.name); }

	public override void Update(){ updates++; }

	/// <summary>
	/// A null param records the event's name alone.
	/// </summary>
	public override void notify(string @event, object param){ events.Add(param == null ? @event : @event + " " + param); }
}

// A queued action of a test's own.
public class QueuedCall : Boo.Lang.ICallable {

	Func<object> action;

	public QueuedCall(Func<object> action){ this.action = action; }

	/// <summary>
	/// The arguments are ignored; an answer of true ends the queued action.
	/// </summary>
	public object Call(object[] args){ return this.action(); }
}
