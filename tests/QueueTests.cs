/*
 * Tests the actor's action queue with QueuedCall actions, each a function run by Call; one
 * answering true leaves the queue, null keeps it for the next frame.
 */
using System.Collections.Generic;
using Xunit;

public class QueueTests {

	[Fact]
	public void actionsRunInOrderOneAFrameUntilEachAnswersTrue(){
		var hero = Scene.build();
		var ran = new List<string>();
		var tries = 0;
		hero.addToQueue(new QueuedCall(() => { ran.Add("first"); return true; }));
		hero.addToQueue(new QueuedCall(() => { ran.Add("second"); return ++tries == 2 ? (object)true : null; }));
		hero.addToQueue(new QueuedCall(() => { ran.Add("third"); return true; }));
		Assert.Equal(3, hero.totalTasks());

		hero.isActionable = false;
		Scene.tick(hero);
		Assert.Empty(ran);

		hero.isActionable = true;
		// Frame 1 runs first (true, gone); frame 2 runs second (null, kept); frame 3 runs second
		// again (true, gone), leaving third.
		Scene.tick(hero, 3);
		Assert.Equal(new[] { "first", "second", "second" }, ran);
		Assert.Equal(1, hero.totalTasks());

		hero.shiftQueue();
		// shiftQueue dropped third unrun, so ran stays at 3.
		Scene.tick(hero);
		Assert.Equal(0, hero.totalTasks());
		Assert.Equal(3, ran.Count);
	}

	[Fact]
	public void stopAndEmptyQueueDropTheQueueAndLeaveTheActorIdle(){
		var hero = Scene.build();
		hero.goTo("Llave");
		Scene.tick(hero, 3);
		Assert.Equal(ActorStatus.Walking, hero.getStatus());
		hero.Stop();
		Assert.Equal(0, hero.totalTasks());
		Assert.Equal(ActorStatus.Idle, hero.getStatus());

		hero.goTo("Llave");
		Scene.tick(hero, 3);
		hero.emptyQueue();
		Assert.Equal(0, hero.totalTasks());
		Assert.Equal(ActorStatus.Idle, hero.getStatus());
		var stoppedAt = hero.transform.position;
		// emptyQueue stops the walk: ten more frames leave x where it was.
		Scene.tick(hero, 10);
		Assert.Equal(stoppedAt.x, hero.transform.position.x);
	}
}
