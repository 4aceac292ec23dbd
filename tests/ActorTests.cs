using UnityEngine;
using Xunit;

public class ActorTests {

	[Fact]
	public void playAnimationIsNamedAndDestroyingTheActorStopsItsAnimations(){
		var hero = Scene.build();
		var animator = hero.GetComponent(typeof(Animator)) as Animator;
		hero.playAnimation("Wave");
		Assert.Equal("Wave", hero.getAnimationName());
		Assert.Equal("Wave", animator.stateName);
		Scene.tick(hero);
		Assert.False(hero.getAnimationController().isAnimationComplete());

		Object.Destroy(hero.gameObject);
		Assert.Null(GameObject.Find("Heroe"));
		hero.getAnimationController().playAnimation("TakeDownLeft");
		Assert.Equal("Wave", animator.stateName);
	}
}
