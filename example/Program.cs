/*
 * Runs a scene without the engine's own loop. Assets go into Resources.assets first, and Awake is
 * called by hand on the GUI and the hero once their fields are set. The hero gets three queued
 * actions, then the loop advances Time.time by a fixed step and calls hero.Update until totalTasks
 * reaches zero.
 */
using System;
using UnityEngine;

// The start: it does Unity's part and no more. It builds a small scene in code (blank placeholder
// art), wakes the hero, has it walk to a key, take it and say a line, and ticks frames at 30 a
// second until the hero's queue is empty, printing what happens.
public static class Program {

	static Sprite blank(int width, int height){
		return new Sprite { texture = new Texture2D(width, height) };
	}

	static GameObject add(string name, float x, float y, params Type[] components){
		var go = new GameObject(name);
		go.transform.position = new Vector3(x, y, 0);
		foreach(var type in components)
			go.AddComponent(type);
		return go;
	}

	public static void Main(){
		var controller = new RuntimeAnimatorController();
		// One clip per direction name, each 1 second long; animationStatus divides the clock by
		// that length, so at 1/30 s a frame a Take animation completes after 30 frames.
		controller.animationClips = Array.ConvertAll(Enum.GetNames(typeof(ActorDirection)), direction => new AnimationClip { name = "Take" + direction, length = 1 });
		// Same path as hero.animationFile below.
		Resources.assets["Animaciones/1080/Actores/Heroe/Med/Heroe"] = controller;
		Resources.assets["Items/llave"] = blank(64, 64);

		var camera = add("Camera", 0, 0, typeof(Camera)).camera;
		// A half-height of 540 on a 1920x1080 screen gives one world unit per pixel: x spans -960
		// to 960 and y spans -540 to 540.
		camera.orthographicSize = 540;

		// The hero is drawn at 50 to 100 per cent, smaller the further up the picture it stands.
		var sizeMap = new Texture2D(1920, 1080);
		// Float division matters here, since y / 2160 in integers is 0 everywhere;
		// Background.readMap shifts world y by half the height, so the hero's start at y -300
		// reads row 240, giving 1 - 240/2160 ≈ 0.889.
		for(var y = 0; y < 1080; y++)
			for(var x = 0; x < 1920; x++)
				sizeMap.SetPixel(x, y, new Color(1 - y / 2160f, 0, 0));
		var background = add("Fondo", 0, 0, typeof(SpriteRenderer), typeof(Background));
		(background.renderer as SpriteRenderer).sprite = blank(1920, 1080);
		(background.GetComponent(typeof(Background)) as Background).sizeMap = sizeMap;

		(add("InventoryButton", 0, 0, typeof(SpriteRenderer), typeof(InventoryButton)).renderer as SpriteRenderer).sprite = blank(64, 64);
		var gui = add("GUI", 0, 0, typeof(GUIController)).GetComponent(typeof(GUIController)) as GUIController;
		// isInventoryOpen and hideInventory use this field without a null check.
		gui.inventoryPanel = add("InventoryPanel", 0, 0);
		gui.Awake();

		var key = add("Llave", 300, 100, typeof(SpriteRenderer), typeof(ItemInterface)).GetComponent(typeof(ItemInterface)) as ItemInterface;
		// The ID also forms the sprite's asset path, Items/llave.
		key.internalID = "llave";

		// GUIController finds the hero by the name Heroe, through AppObject.getGameObject.
		var heroObject = add("Heroe", -400, -300, typeof(SpriteRenderer), typeof(Animator), typeof(AudioSource), typeof(BoxCollider), typeof(Actor));
		(heroObject.renderer as SpriteRenderer).sprite = blank(100, 200);
		var hero = heroObject.GetComponent(typeof(Actor)) as Actor;
		hero.speed = 300;
		hero.inventory = new Inventory();
		hero.animationFile = "Animaciones/1080/Actores/Heroe/Med/Heroe";
		hero.Awake();

		hero.goTo(key.gameObject);
		hero.take(key, null);
		hero.say("Una llave. Puede que abra la caravana.", 1, "Default", true);

		Time.deltaTime = 1 / 30f;
		var said = "";
		// Not an ActorStatus member, so the first frame always prints.
		var lastStatus = (ActorStatus)(-1);
		for(var frame = 1; hero.totalTasks() > 0; frame++){
			// Moved before Update, so Update sees this frame's time.
			Time.time += Time.deltaTime;
			hero.Update();
			var p = hero.transform.position;
			// Prints on each status change, and on the final frame even if unchanged.
			if(hero.getStatus() != lastStatus || hero.totalTasks() == 0)
				Console.WriteLine("frame " + frame + ": Heroe at (" + p.x + ", " + p.y + ", " + p.z + "), " + hero.getStatus() + ", scale " + hero.transform.localScale.x + ", playing " + hero.getAnimationName());
			lastStatus = hero.getStatus();
			var line = GameObject.Find("Heroe__main");
			var text = line ? line.transform.guiText.text : "";
			// A line held over many frames prints once; its disappearing is not printed.
			if(text != said && text != ""){
				var at = line.transform.position;
				Console.WriteLine("frame " + frame + ": Heroe says \"" + text + "\" at viewport (" + at.x.ToString("0.00") + ", " + at.y.ToString("0.00") + "), above its head");
			}
			said = text;
		}

		Console.WriteLine("Inventory: " + string.Join(", ", hero.getInventory().items.ConvertAll(item => item.internalID)));
	}
}
