/*
 * Tests taking, adding and dropping items and starting a conversation on the scene from
 * Scene.build, which holds the key "Llave" (id "llave"), the inventory panel and button, and the
 * clips the timings rest on. The helpers read the inventory's ids, the panel's children and the
 * button's sprite, in order.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ItemTests {

	static List<string> names(IEnumerable<Item> items){
		var ids = new List<string>();
		foreach(var item in items)
			ids.Add(item.internalID);
		return ids;
	}

	static List<string> panelObjects(){
		var objects = new List<string>();
		foreach(Transform t in AppObject.gui.inventoryPanel.transform)
			objects.Add(t.name);
		return objects;
	}

	static Sprite buttonSprite(){
		return (GameObject.Find("InventoryButton").renderer as SpriteRenderer).sprite;
	}

	[Fact]
	public void takePicksTheObjectUpAtHalfTheTakeAnimationInACutScene(){
		var hero = Scene.build();
		var key = GameObject.Find("Llave").GetComponent(typeof(ItemInterface)) as ItemInterface;
		var succeeded = false;
		hero.take(key, new QueuedCall(() => succeeded = true));
		Scene.tick(hero, 2);
		Assert.Equal(GameStatus.CutScene, AppObject.gameStatus);
		Assert.Equal(ActorStatus.Taking, hero.getStatus());
		Assert.Equal("TakeDownLeft", hero.getAnimationName());

		Scene.tickUntil(hero, () => hero.getInventory().items.Count > 0);
		// TakeDownLeft is 1 long, so the item goes in at half the clip; one frame of 1/30 is 0.033
		// of it, hence the upper bound 0.54.
		Assert.InRange(hero.getAnimationController().animationStatus(), 0.5f, 0.54f);
		Assert.False(key.gameObject.activeSelf);
		Assert.Equal(true, AppObject.getVar("llaveCogido"));
		// The callback and the button's sprite wait until the queue is done, though the item is
		// already in the inventory.
		Assert.False(succeeded);
		Assert.Null(buttonSprite());

		Scene.run(hero);
		Assert.True(succeeded);
		Assert.Same(Resources.Load("Items/llave"), buttonSprite());
		Assert.Equal(ActorStatus.Idle, hero.getStatus());
		Assert.Equal(GameStatus.Playing, AppObject.gameStatus);
		Assert.Equal(new[] { "llave" }, names(hero.getInventory().items));
	}

	[Fact]
	public void takeWithItsOwnAnimationPlaysItInTurnAfterTheWalk(){
		var hero = Scene.build();
		var key = GameObject.Find("Llave").GetComponent(typeof(ItemInterface)) as ItemInterface;
		hero.goTo(new Vector3(300, 100, 0));
		hero.take(key, null, "Wave");
		Scene.tickUntil(hero, () => hero.getInventory().items.Count > 0);
		// The walk ends on the key's spot; Wave is 0.5 long, so one frame is 0.067 of it, giving
		// the bound 0.57.
		Assert.Equal(new Vector2(300, 100), (Vector2)hero.transform.position);
		Assert.Equal("Wave", (hero.GetComponent(typeof(Animator)) as Animator).stateName);
		Assert.InRange(hero.getAnimationController().animationStatus(), 0.5f, 0.57f);
	}

	[Fact]
	public void addItemAndDropKeepTheInventoryAndItsPanelTogether(){
		var hero = Scene.build();
		hero.addItem("mapa");
		hero.addItem("llave");
		Scene.run(hero);
		Assert.Equal(new[] { "mapa", "llave" }, names(hero.getInventory().items));
		Assert.Equal(new[] { "mapa", "llave" }, panelObjects());
		// Adding llave also sets llaveCogido, as taking it does.
		Assert.Equal(true, AppObject.getVar("llaveCogido"));
		Assert.Same(Resources.Load("Items/llave"), buttonSprite());

		AppObject.selectedItem = hero.getInventory().items[0];
		hero.drop("mapa");
		Scene.run(hero);
		Assert.Equal(new[] { "llave" }, names(hero.getInventory().items));
		Assert.Equal(new[] { "llave" }, panelObjects());
		// Dropping the selected item clears the selection.
		Assert.Null(AppObject.selectedItem);
	}

	[Fact]
	public void initConversationHidesTheInventoryAndSetsTheConversationAndCursor(){
		var hero = Scene.build();
		var panel = AppObject.gui.inventoryPanel;
		AppObject.setCursor("hand");
		hero.initConversation(4, 2);
		Scene.run(hero);
		Assert.False(panel.activeSelf);
		Assert.Equal(4, AppObject.conversation);
		Assert.Equal(2, AppObject.conversationState);
		Assert.Equal("standard", AppObject.cursor);

		AppObject.setCursor("hand");
		// With no second argument conversationState is 0, and the cursor goes back to standard
		// each time.
		hero.initConversation(5);
		Scene.run(hero);
		Assert.Equal(5, AppObject.conversation);
		Assert.Equal(0, AppObject.conversationState);
		Assert.Equal("standard", AppObject.cursor);
	}
}
