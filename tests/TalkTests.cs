/*
 * Tests the hero's speech. say shows a line in six GUIText objects above the head while the hero
 * is Talking, and it clears after a time rule, a voice clip's length, an explicit duration or
 * forceTextEnd. sayOff fades in a portrait on the given side behind a darkening background. Each
 * test queues actions on the actor, then advances frames with Scene.tick or Scene.run and measures
 * the elapsed Time.time.
 */
using System;
using UnityEngine;
using Xunit;

public class TalkTests {

	static GUIText[] texts(){
		// The objects are looked up by name at call time, so they must already exist; this test
		// calls it only after say has had two frames.
		return Array.ConvertAll(new[] { "Heroe__main", "Heroe_s1", "Heroe_s2", "Heroe_s3", "Heroe_s4", "Heroe_s5" }, name => GameObject.Find(name).transform.guiText);
	}

	// Seconds from now until the hero's queue is empty: the rule's time and a few frames of queue.
	static float secondsToEnd(Actor hero){
		var start = Time.time;
		Scene.run(hero);
		return Time.time - start;
	}

	[Fact]
	public void sayShowsTheLineAboveTheHeadWhileTalkingThenClearsItByTheTimeRule(){
		var hero = Scene.build();
		hero.say("Hola", 0, "Default", true);
		Scene.tick(hero, 2);
		var shown = texts();
		foreach(var text in shown){
			Assert.Equal("Hola", text.text);
			// The hero stands at (-400,-300) and is 200 high; the camera shows 1920x1080 round (0,0).
			Assert.Equal((1 - 400 / 960f) / 2, text.transform.position.x, 4);
			// The head's top is at -300 + 200 = -100, so the viewport y is (-100 + 540) / 1080 ≈
			// 0.4074.
			Assert.Equal((1 - 100 / 540f) / 2, text.transform.position.y, 4);
		}
		Assert.Equal(ActorStatus.Talking, hero.getStatus());
		Assert.Equal("TalkDownLeft", hero.getAnimationName());

		Assert.InRange(secondsToEnd(hero), 2, 2.2f);
		Assert.All(shown, text => Assert.Equal("", text.text));
		Assert.Null(GameObject.Find("Text_Heroe"));
		Assert.Equal("StandDownLeft", hero.getAnimationName());

		hero.say(new string('a', 60), 0, "Default", true);
		// Four letters last about 2 seconds and sixty about 3, so the time rule grows with length
		// but not in proportion.
		Assert.InRange(secondsToEnd(hero), 3, 3.2f);
	}

	[Fact]
	public void sayEndsWithTheVoiceClipTheDurationOrForceTextEnd(){
		var hero = Scene.build();
		// A clip of length 1 registered under voice 7 makes the line last one second instead of
		// the time rule.
		Resources.assets["Sounds/Voices/7"] = new AudioClip { length = 1 };
		hero.say("Hola", 7, "Default", true);
		Assert.InRange(secondsToEnd(hero), 1, 1.2f);

		// The fifth argument, 5 seconds, sets the length outright.
		hero.say("Hola", 0, "Default", true, 5);
		Assert.InRange(secondsToEnd(hero), 5, 5.2f);

		hero.say("Hola", 7, "Default", false);
		Scene.tick(hero, 3);
		hero.forceTextEnd();
		Assert.InRange(secondsToEnd(hero), 0, 0.2f);
		Assert.Equal(ActorStatus.Talking, hero.getStatus());
	}

	[Fact]
	public void sayOffFadesInThePortraitOfItsSideAndFadesOutWhenHidden(){
		var hero = Scene.build();
		var fade = GameObject.Find("BackgroundFade");
		var first = GameObject.Find("closeUpFirst");
		var second = GameObject.Find("closeUpSecond");
		var closeUp = GameObject.Find("closeUp");
		var portraits = first.GetComponent(typeof(closeupInterface)) as closeupInterface;

		hero.sayOff("Hola", 0, "left", true);
		// The text object appears only once the fade and portrait have started, so frames run
		// until it exists.
		Scene.tickUntil(hero, () => GameObject.Find("Heroe__main"));
		var alpha = fade.renderer.material.color.a;
		Assert.True(alpha >= 0.5f);
		Assert.Equal(alpha * 2, first.renderer.material.color.a, 4);
		Assert.Equal(alpha, second.renderer.material.color.a, 4);
		Assert.Same(portraits.left, (first.renderer as SpriteRenderer).sprite);
		Assert.Same(portraits.left, (second.renderer as SpriteRenderer).sprite);
		Assert.Equal(-425, closeUp.transform.position.x);
		Assert.Equal(-2.91f, second.transform.localPosition.x);
		var text = GameObject.Find("Heroe__main").transform;
		Assert.Equal("Hola", text.guiText.text);
		Assert.Equal(2 / 3f, text.position.x, 4);
		Assert.Equal(0.5f, text.position.y, 4);

		Scene.run(hero);
		Assert.True(fade.renderer.material.color.a <= 0);
		// Once hidden, the close-up is moved far outside the 1920-wide view.
		Assert.Equal(48000, closeUp.transform.position.x);
		Assert.Equal("side", AppObject.getVar("closeDirection"));

		hero.sayOff("Adiós", 0, "right", false);
		Scene.run(hero);
		Assert.Same(portraits.right, (first.renderer as SpriteRenderer).sprite);
		Assert.Equal(425, closeUp.transform.position.x);
		Assert.True(fade.renderer.material.color.a >= 0.5f);
		Assert.Equal("side", AppObject.getVar("closeDirection"));
	}
}
