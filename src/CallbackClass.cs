using UnityEngine;

// The per-actor script that the scene names in Actor.callbackClass.
public abstract class CallbackClass : ScriptableObject {

	protected Actor parent;

	public virtual void setParent(Actor actor){
		this.parent = actor;
	}

	public abstract void Start();

	public abstract void Update();

	public abstract void notify(string @event, object param);
}
