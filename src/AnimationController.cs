using UnityEngine;

// Plays an actor's animations on its Animators (its own and its parts') and times the one playing.
public class AnimationController {

	GameObject gameObject;

	Component[] animators;

	string animation;

	float clock;

	public AnimationController(GameObject go){
		this.gameObject = go;
		this.animators = go.transform.GetComponentsInChildren(typeof(Animator));
	}

	public virtual void setAnimationFile(string path){
		(this.gameObject.GetComponent(typeof(Animator)) as Animator).runtimeAnimatorController = Resources.Load(path) as RuntimeAnimatorController;
	}

	public virtual void playAnimation(string name){
		this.animation = name;
		this.clock = 0;
		foreach(Animator animator in this.animators)
			animator.Play(name);
	}

	public virtual void Update(){
		this.clock += Time.deltaTime;
	}

	// How far the animation playing has got: 1 at its end, or at once when it has no clip.
	public virtual float animationStatus(){
		if(this.animators.Length == 0 || !(this.animators[0] as Animator).runtimeAnimatorController)
			return 1;
		foreach(var clip in (this.animators[0] as Animator).runtimeAnimatorController.animationClips)
			if(clip.name == this.animation)
				return this.clock / clip.length;
		return 1;
	}

	public virtual bool isAnimationComplete(){
		return this.animationStatus() >= 1;
	}

	public virtual void destroy(){
		this.animators = new Component[0];
	}
}
