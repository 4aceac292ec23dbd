/*
 * Runs a scripted adventure-game character by queueing work: public methods such as say, goTo,
 * take, wait and turnTo push QueuedAction closures onto actionQueue, and Update runs the head
 * closure once per frame, removing it only when it returns true, so a step that returns false
 * repeats on the next frame. Status and direction together pick the animation played through
 * AnimationController. _redimByBackground reads the Background at the current position to set
 * scale, depth, speed and lighting tint. Speech goes to six GUIText objects and ends when the
 * voice clip stops or a timer runs out. Walk targets are pushed out of colliders and routed around
 * obstacles before the move steps are queued.
 */
using UnityEngine;
using System;

[System.Serializable]


public partial class Actor : MonoBehaviour {
	
	/// <summary>
	/// Queued steps in drop, addItem and take read this field. setInventory ignores null, so that
	/// setter never clears it.
	/// </summary>
	public Inventory inventory = null;
	
	/// <summary>
	/// Units per second used by _move. _redimByBackground overwrites it with originalSpeed times
	/// the background size ratio.
	/// </summary>
	public int speed=5;
	
	/// <summary>
	/// Base speed captured in Awake, so each rescale starts from the inspector value instead of
	/// compounding on an earlier rescale.
	/// </summary>
	int originalSpeed=5;
	
	public Font font;
	
	public Color fontColor;
	
	public int fontSize=24;

	public string animationFile;

	public ActorDirection initDirection;

	/// <summary>
	/// Type name passed to ScriptableObject.CreateInstance in Awake. When it is null or empty,
	/// notifyEvent does nothing.
	/// </summary>
	public string callbackClass = null;

	CallbackClass callbackInstance;
	
	/// <summary>
	/// When false, Update still drives the callback and animation controller, but it neither
	/// processes the queue nor does the first resize.
	/// </summary>
	public bool	isActionable = true;

	/// <summary>
	/// When true, _redimByBackground returns at once, which also skips the lighting tint.
	/// </summary>
	public bool ignoreResize = false;

	public bool headInBody = false;

	/// <summary>
	/// Base tint. _redimByBackground subtracts the background light from it each time, so the light
	/// never accumulates. setColor replaces it.
	/// </summary>
	Color originalColor= new Color(1,1,1);

	AnimationController animationController;

	GameObject textContainer;

	GUIText[] textsGUI;

	/// <summary>
	/// FIFO of Boo callables. Only the head runs, at most once per Update, and it is shifted off
	/// only when its result is truthy.
	/// </summary>
	UnityScript.Lang.Array actionQueue = new UnityScript.Lang.Array();

	float relationSize;

	ActorStatus status= ActorStatus.Idle;

	ActorDirection direction = ActorDirection.Down;

	/// <summary>
	/// Time.time at which spoken text may hide. Zero means the text hides as soon as no voice is
	/// playing (see _waitText).
	/// </summary>
	float talkTextHide;

	AudioSource sound;

	/// <summary>
	/// Seconds for wait(). It is compared against the deltaTime accumulated into waitTimeConsumed.
	/// </summary>
	int waitTime;
	
	/// <summary>
	/// Duration for _setWaitTime. In that path, waitTimeConsumed holds a start timestamp instead of
	/// an accumulator; queued steps run one at a time, so the two uses do not overlap.
	/// </summary>
	float waitTime2;

	float waitTimeConsumed;

	/// <summary>
	/// Copied from say's toIdle by _say. _endText returns to Idle only when it is true, then sets
	/// it back to true for the next line.
	/// </summary>
	private bool _endAnimation=true;

	/// <summary>
	/// Rotation step for turnTo, either +1 or -1. The queued rotation steps read it when they run,
	/// not when they are queued.
	/// </summary>
	int _pointTemp = 0;

	string _animation=string.Empty;

	Background backgroundPointer;

	/// <summary>
	/// Makes Update call _redimByBackground once, on the first actionable frame.
	/// </summary>
	bool firstUpdate;

	WalkStatus walkStatus;	

	int lastStep;

	/// <summary>
	/// Set by _move while the actor is within 150 units of its target.
	/// </summary>
	bool endingMoving;

	/// <summary>
	/// Set after animator controllers are swapped. The next Update then calls doWaitChangeSize to
	/// restore the renderers and remove the sprite copies.
	/// </summary>
	bool waitChangeSize = false;
	Vector3 waitChangeSizePosition;

	/// <summary>
	/// Base number for the names of the copies made by changeSizeMultiple. doWaitChangeSize counts
	/// upward from it to find them.
	/// </summary>
	int randomName;

	/// <summary>
	/// True while the close-up is fully faded in. sayOff's show steps are skipped while it is set,
	/// and its fade-out step clears it.
	/// </summary>
	bool closingUp= false;

	public virtual Inventory getInventory(){
		return this.inventory;
	}

	public virtual void setInventory(Inventory i){
		if(i== null) return;
		this.inventory = i;
	}

	public virtual void forceSetIn(string name){
		forceSetIn(AppObject.getGameObject(name));
	}

	/// <summary>
	/// Moves immediately, bypassing the queue. X is set first, then y; z is kept, and scale and
	/// depth are recomputed for the new spot.
	/// </summary>
	public virtual void forceSetIn(GameObject go){
		transform.position = new Vector3(go.transform.position.x, transform.position.y, transform.position.z);
		transform.position = new Vector3(transform.position.x, go.transform.position.y, transform.position.z);
		_redimByBackground();
	}

	public virtual void setIn(string name){
		this.setIn(AppObject.getGameObject(name));
	}

	/// <summary>
	/// Queued counterpart of forceSetIn: the move happens only when this step reaches the head of
	/// actionQueue.
	/// </summary>
	public virtual void setIn(GameObject go){
		var fnc = new QueuedAction(() => {
			Debug.Log("setin "+name);
			transform.position = new Vector3(go.transform.position.x, transform.position.y, transform.position.z);
			transform.position = new Vector3(transform.position.x, go.transform.position.y, transform.position.z);
			_redimByBackground();
			return true;
		});
		this.actionQueue.push(fnc);
	}

	/// <summary>
	/// Clears first, then goes Idle. If the actor was Walking, _setStatus also fires the "step"
	/// notification.
	/// </summary>
	public virtual void Stop(){
		this.actionQueue.Clear();
		this._setStatus(ActorStatus.Idle);
	}

	public virtual void addToQueue(object fnc){
		this.actionQueue.push(fnc);
	}

	/// <summary>
	/// Queued, so the game status changes only when earlier queued steps have finished.
	/// </summary>
	public virtual void startCutScence(){
		this.addToQueue(new QueuedAction(() => {
			AppObject.setGameStatus(GameStatus.CutScene);
			return true;
		}));
	}

	public virtual void endCutScence(){
		this.addToQueue(new QueuedAction(() => {
			AppObject.setGameStatus(GameStatus.Playing);
			return true;	
		}));
	}	

	public virtual Renderer getRenderer(){
		return renderer;
	}

	public virtual AnimationController getAnimationController(){
		return this.animationController;
	}

	/// <summary>
	/// Order matters here. originalSpeed is captured before any resize, and the controller exists
	/// before setDirection, because setDirection calls updateAnimation. Down is the field's
	/// starting direction, so that value needs no call.
	/// </summary>
	public virtual void Awake()
	{
		this.relationSize = 1f;
		this.sound = gameObject.GetComponent("AudioSource") as AudioSource;
		this.originalSpeed = this.speed;
		animationController = new AnimationController(gameObject);

		if(!String.IsNullOrEmpty(this.animationFile))
			animationController.setAnimationFile(this.animationFile);

		if(initDirection != ActorDirection.Down)
			this.setDirection(initDirection);

		if(!String.IsNullOrEmpty(this.callbackClass)){
			callbackInstance = ScriptableObject.CreateInstance(this.callbackClass) as CallbackClass;
			this.callbackInstance.setParent(this);
			this.callbackInstance.Start();
		}
	}

	public virtual UnityScript.Lang.Array getQueue(){
		return this.actionQueue;
	}

	/// <summary>
	/// Runs on the Update after a size change. A single animator restores its renderer and destroys
	/// name+"Copy". Several animators re-enable every child renderer and destroy the copies named
	/// randomName, randomName+1, and so on. For example, randomName 4210 with three animators
	/// destroys 4210, 4211 and 4212.
	/// </summary>
	private void doWaitChangeSize(){
		Component[] animators = transform.GetComponentsInChildren(typeof(Animator));
		if(animators.Length==1){

			(GetComponent(typeof(SpriteRenderer)) as SpriteRenderer).enabled= true;

			Destroy( GameObject.Find( name+"Copy" ) );
		}
		else{
			var cont = randomName; 
			foreach (Component variable in animators) {
				(variable.gameObject.GetComponent(typeof(SpriteRenderer)) as SpriteRenderer).enabled = true;
				Destroy( GameObject.Find(  cont.ToString() ) );
				cont++;
			}

		}

		waitChangeSize = false;
	}

	/// <summary>
	/// Loads the new controller from Resources. A static copy of the current sprite stays in place
	/// while the real renderer is hidden, until doWaitChangeSize runs on the next Update.
	/// </summary>
	private void changeSizeSingle(string size){
		if(!GetComponent(typeof(Animator))) return;

		var myAnimator = GetComponent(typeof(Animator)) as Animator;
		string path;

		// An alternate controller path is used only for the object named "Heroe" at size "Med", in
		// the two named levels, while the game var is falsy.
		if(!Boo.Lang.Runtime.RuntimeServices.ToBool(AppObject.getVar("botasPuestas")) && this.name=="Heroe" && size=="Med" && (	Application.loadedLevelName == "ExplanadaCaravana" ||
				Application.loadedLevelName == "HabitacionCaravana"))
			path = "Animaciones/1080/Actores/HeroeDescalzo/Med/HeroeDescalzo";
		else
			path = "Animaciones/1080/Actores/"+this.name+"/"+size+"/"+this.name;
		
		var newController = Resources.Load(path);

		var currSprite = (GetComponent(typeof(SpriteRenderer)) as SpriteRenderer).sprite;

		var copySprite = new GameObject();
		copySprite.transform.position = this.transform.position;
		copySprite.transform.localScale = this.transform.localScale;
		copySprite.AddComponent(typeof(SpriteRenderer));

		(copySprite.GetComponent(typeof(SpriteRenderer)) as SpriteRenderer).sprite = currSprite;

		copySprite.name = this.name+"Copy";

		(GetComponent(typeof(SpriteRenderer)) as SpriteRenderer).enabled= false;

		myAnimator.runtimeAnimatorController = (RuntimeAnimatorController)newController;

		this.updateAnimation();

		waitChangeSize = true;
	}

	/// <summary>
	/// Each child animator loads a controller from a subfolder named after that child. Each child
	/// gets a copy of its current sprite, with world scale equal to the parent scale times the
	/// child scale and z taken from the parent. Copies are numbered consecutively from the random
	/// base and reparented under "Scene". The "Cabeza" copy gets sortingOrder 1.
	/// </summary>
	private void changeSizeMultiple(string size,Component[] animators){
		Debug.Log("////////////MULTIPLE CHANGESIZE/////");

		var background = AppObject.getGameObject("Scene");

		// Range with int bounds excludes the upper one, so names start between 0 and 9999.
		var randomRange = UnityEngine.Random.Range(0,10000);
		randomName = randomRange;
		var mainContainer = new GameObject(name+"Copy");

		waitChangeSizePosition = transform.position;

		for (int x=0; x<animators.Length;x++) {

			var variable = animators[x];

			var myAnimator = animators[x] as Animator;
			var path = "Animaciones/1080/Actores/"+this.name+"/"+size+"/"+variable.gameObject.name+"/"+variable.gameObject.name;

			Debug.Log(name+" cambio tamaño a "+path);

			var newController = Resources.Load(path);

			var currSprite = (variable.gameObject.GetComponent(typeof(SpriteRenderer)) as SpriteRenderer).sprite;

			var copyName = randomRange.ToString();
			Debug.Log("Creo objeto "+copyName);

			var copySprite = new GameObject(copyName);
			copySprite.transform.parent = mainContainer.transform;
			copySprite.transform.position = this.transform.position;

		   	var parentScale= this.transform.localScale;

			var scale= myAnimator.transform.localScale;
			copySprite.transform.localScale = new Vector3(parentScale.x*scale.x, parentScale.y*scale.y,parentScale.z);
			copySprite.transform.position = myAnimator.transform.position;

			copySprite.AddComponent(typeof(SpriteRenderer));
			var spriteRender =  copySprite.GetComponent(typeof(SpriteRenderer))as SpriteRenderer;
			spriteRender.sprite = currSprite;

			if(variable.name=="Cabeza")
			   spriteRender.sortingOrder = 1;

		    // Reparented after positioning; the Transform.parent setter keeps world position by
		    // default.
		    copySprite.transform.parent = background.transform;


			(variable.gameObject.GetComponent(typeof(SpriteRenderer)) as SpriteRenderer).enabled= false;

			myAnimator.runtimeAnimatorController = (RuntimeAnimatorController)newController;

			this.updateAnimation();

			randomRange++;
		}

		waitChangeSize = true;
	}
	
	/// <summary>
	/// GetComponentsInChildren includes this object. With zero animators the multiple path runs an
	/// empty loop and only sets waitChangeSize.
	/// </summary>
	public virtual void changeSize(string size){
		Component[] animators =  transform.GetComponentsInChildren(typeof(Animator));
		
		if(animators.Length==1) this.changeSizeSingle(size);
		else this.changeSizeMultiple(size,animators);
	}

	public virtual void notifyAnima(string @event){
		this.notifyEvent(@event,null);
	}

	public virtual void notifyEvent(string @event){
		this.notifyEvent(@event,null);
	}

	/// <summary>
	/// Unity's bool conversion also treats a destroyed callbackInstance as absent.
	/// </summary>
	public virtual void notifyEvent(string @event, object param){
		if(String.IsNullOrEmpty(this.callbackClass) || !this.callbackInstance)
			return;
		this.callbackInstance.notify(@event,param);
	}

	/// <summary>
	/// Builds six GUIText children. Index 0 uses fontColor; indices 1–4 are black and offset one
	/// pixel diagonally; index 5 is black and offset (4,-3). All six always receive the same text,
	/// so the black copies sit around and behind the main one.
	/// </summary>
	void _createTextContainer(){

		textsGUI = new GUIText[6];
		GameObject[] guis = new GameObject[6];
		
		this.textContainer = new GameObject("Text_" + this.gameObject.name );
		this.textContainer.layer = 11;
		this.textContainer.transform.parent = this.transform;
		this.textContainer.transform.localPosition = Vector3.zero;
		this.textContainer.transform.position = Vector3.zero;
		
		for(var i=0;i<6;i++){
			
			var nameSuffix="_main";
			
			if(i > 0)
				nameSuffix = "s"+i;
			
			guis[i] = new GameObject(this.gameObject.name + "_"+ nameSuffix);
			
			if(i==0){
				var localPos = guis[i].transform.localPosition;
				localPos.z = 10;
				guis[i].transform.localPosition = localPos;
			}else{
				var localPos = guis[i].transform.localPosition;
				localPos.z = 0;
				guis[i].transform.localPosition = localPos;
			}
			
			guis[i].transform.parent = this.textContainer.transform;
			guis[i].layer = 11;
			
			textsGUI[i] = guis[i].AddComponent("GUIText") as GUIText;
			
			textsGUI[i].anchor = TextAnchor.LowerCenter;
			textsGUI[i].alignment = TextAlignment.Center;
			textsGUI[i].font = this.font;
			
			// The size depends on screen height: below 960 it is 24, from 960 to 1079 it is 27,
			// and 1080 or more gives 30.
			if(Screen.height < 960)
				textsGUI[i].fontSize = 24;
			else if(Screen.height >= 960 && Screen.height < 1080)
				textsGUI[i].fontSize = 27;
			else
				textsGUI[i].fontSize = 30;
			
			textsGUI[i].color = i==0 ? this.fontColor : Color.black;
			
			if(i==1){
				textsGUI[i].pixelOffset = new Vector2(-1, 1);
			}
			if(i==2){
				textsGUI[i].pixelOffset = new Vector2(-1, -1);
			}
			if(i==3){
				textsGUI[i].pixelOffset = new Vector2(1, 1);
			}
			if(i==4){
				textsGUI[i].pixelOffset = new Vector2(1, -1);
			}
			if(i==5){
				textsGUI[i].pixelOffset = new Vector2(4, -3);
			}
			
		}
	}

	/// <summary>
	/// Creates the text container on first use. GUIText positions are in viewport space, so the top
	/// of the actor (y plus getHeight) is converted with WorldToViewportPoint.
	/// </summary>
	void putText(string text){
		if(!this.textContainer)
			this._createTextContainer();
		var camera = AppObject.getGameObject("Camera").camera;
		var head = camera.WorldToViewportPoint(new Vector3(transform.position.x, transform.position.y + this.getHeight(), transform.position.z));
		for(var i=0;i<6;i++){
			textsGUI[i].text = text;
			textsGUI[i].transform.position = head;
		}
	}

	public virtual void changeAnimationSheet(string size, bool resize){
		this.changeSize(size);
	}
	
	/// <summary>
	/// With its own renderer, returns the texture height in pixels, unscaled. Otherwise it walks
	/// the child sprite renderers, skipping any that lack a renderer, are inactive or have no
	/// sprite or texture. A child named "Cuerpo" returns its own scaled height at once, discarding
	/// the running sum. For example, Cabeza 200×1 then Cuerpo 400×1 gives 400; without Cuerpo, all
	/// scaled heights are summed.
	/// </summary>
	public virtual float getHeight(){
		if(this.renderer){
			var spriteRenderer = this.renderer as SpriteRenderer;
			return spriteRenderer.sprite.texture.height ;
		}
		else{

			Component[] spriteRenderers = GetComponentsInChildren(typeof(SpriteRenderer));
			float acum = 0;
			for (int con=0; con<spriteRenderers.Length; con++){
				var variable = spriteRenderers[con];

				if(!variable.renderer)
					continue;

				var render = variable.renderer as SpriteRenderer;

				if(!render.active)
					continue;

					if(render.sprite == null )
						continue;

					if(render.sprite.texture == null)
						continue;

					if(spriteRenderers[con].name == "Cuerpo" )
						return render.sprite.texture.height * spriteRenderers[con].transform.localScale.y;
					
					acum += render.sprite.texture.height * spriteRenderers[con].transform.localScale.y;
			}

			return acum;
		}
	}


	/// <summary>
	/// Queues a close-up line: a no-op; setting both close-up sprites from closeUpFirst's
	/// closeupInterface; a per-frame fade-in; showing the text; moving the eye until the text ends;
	/// optionally a fade-out and reset; and a final no-op. Each no-op still uses one Update.
	/// </summary>
	public virtual void sayOff(string text, int s, string position, bool hide){
		actionQueue.push(new QueuedAction(() => { return true; }));
		actionQueue.push(new QueuedAction(() => {
			if(this.closingUp)
				return true;
			var closeUpL = AppObject.getGameObject("closeUpFirst");
			var closeUpR = AppObject.getGameObject("closeUpSecond");

			if(position=="left"){

				(closeUpL.GetComponent(typeof(SpriteRenderer)) as SpriteRenderer).sprite = (closeUpL.GetComponent(typeof(closeupInterface)) as closeupInterface ).left;
				(closeUpR.GetComponent(typeof(SpriteRenderer)) as SpriteRenderer).sprite = (closeUpL.GetComponent(typeof(closeupInterface)) as closeupInterface ).left;
			}

			if(position=="right"){
				(closeUpL.GetComponent(typeof(SpriteRenderer)) as SpriteRenderer).sprite = (closeUpL.GetComponent(typeof(closeupInterface)) as closeupInterface ).right;
				(closeUpR.GetComponent(typeof(SpriteRenderer)) as SpriteRenderer).sprite = (closeUpL.GetComponent(typeof(closeupInterface)) as closeupInterface ).right;
			}
			return true;
		}));
		actionQueue.push(new QueuedAction(() => {
			if(this.closingUp)
				return true;
			var background = AppObject.getGameObject("BackgroundFade");
			var closeUpL = AppObject.getGameObject("closeUpFirst");
			var closeUpR = AppObject.getGameObject("closeUpSecond");
			background.SetActive(true);


			// Alpha rises by 0.05 each frame. Background and right close-up get alpha, the left
			// gets twice that. Starting from 0, the step finishes in about ten frames at 0.5, and
			// it repositions the close-up on each earlier frame.
			var alpha = background.renderer.material.color.a;
			alpha += 0.05f;
			var backgroundColor = background.renderer.material.color;
			backgroundColor.a = alpha;
			background.renderer.material.color = backgroundColor;
			var leftColor = closeUpL.renderer.material.color;
			leftColor.a = alpha*2;
			closeUpL.renderer.material.color = leftColor;
			var rightColor = closeUpR.renderer.material.color;
			rightColor.a = alpha;
			closeUpR.renderer.material.color = rightColor;

			if(alpha>=0.5 ){
				this.closingUp=true;
				return true;
			}

			if(position=="right"){

				AppObject.getGameObject("closeUp").transform.position = new Vector3(425,0,0);
				AppObject.getGameObject("closeUpSecond").transform.localPosition = new Vector3(2.91f,0,0);
			}

			if(position=="left"){
				AppObject.getGameObject("closeUp").transform.position = new Vector3(-425,0,0);
				AppObject.getGameObject("closeUpSecond").transform.localPosition = new Vector3(-2.91f,0,0);

			}

			return false;
		}));

		// string.Empty is not "Default", so _say passes it to playAnimation. Text goes to a third
		// of the screen width: with width 1920, right gives x 640 and left gives x 1280, both at
		// half height.
		actionQueue.push(new QueuedAction(() => {
			_say(text, s, string.Empty,true);
			var camera = AppObject.getGameObject("Camera").camera;
			var eachbox = Screen.width/3;

			Vector3 guiTextPosition = Vector3.zero;
			
			if(position=="right"){
				guiTextPosition = camera.ScreenToViewportPoint(new Vector3(eachbox,Screen.height/2,0));
			}
			
			if(position=="left"){
				guiTextPosition = camera.ScreenToViewportPoint(new Vector3((eachbox*2),Screen.height/2,0));
			}

			for(var i=0;i<6;i++){
				textsGUI[i].transform.position = guiTextPosition;
			}

			return true; }));
		// If closeDirection is unset, it becomes "up". While the step waits for the text, it
		// repeats every frame, so the eye drifts 0.2 per frame, sideways for "side" and upward
		// otherwise.
		actionQueue.push(new QueuedAction(() => {
			var eye = AppObject.getGameObject("closeUpSecond");
			if(!Boo.Lang.Runtime.RuntimeServices.ToBool(AppObject.getVar("closeDirection")))
				AppObject.setVar("closeDirection","up");
			if("side".Equals(AppObject.getVar("closeDirection"))){
				if(position== "right" ){
					eye.transform.position = new Vector3(eye.transform.position.x + 0.2f, eye.transform.position.y, eye.transform.position.z);
				}
				if(position=="left"){
					eye.transform.position = new Vector3(eye.transform.position.x - 0.2f, eye.transform.position.y, eye.transform.position.z);
				}
			}else{
				eye.transform.position = new Vector3(eye.transform.position.x, eye.transform.position.y + 0.2f, eye.transform.position.z);
			}
			return this._waitText();
		}));
		
		if(hide){
			actionQueue.push(new QueuedAction(() => {
				var background = AppObject.getGameObject("BackgroundFade");
				var closeUpL = AppObject.getGameObject("closeUpFirst");
				var closeUpR = AppObject.getGameObject("closeUpSecond");
				
				background.SetActive(true);

				var alpha = background.renderer.material.color.a;
				alpha -= 0.05f;
				var backgroundColor = background.renderer.material.color;
				backgroundColor.a = alpha;
				background.renderer.material.color = backgroundColor;
				var leftColor = closeUpL.renderer.material.color;
				leftColor.a = alpha*2;
				closeUpL.renderer.material.color = leftColor;
				var rightColor = closeUpR.renderer.material.color;
				rightColor.a = alpha;
				closeUpR.renderer.material.color = rightColor;

				if(alpha<=0){
					this.closingUp = false;
					return true;
				}
				return false;
			}));

			// Toggles closeDirection between "side" and "up" for the next close-up, then moves
			// closeUp far along x.
			actionQueue.push(new QueuedAction(() => {
					if("side".Equals(AppObject.getVar("closeDirection"))){
						AppObject.setVar("closeDirection","up");
					}else{
						AppObject.setVar("closeDirection","side");
					}
					AppObject.getGameObject("closeUp").transform.position = new Vector3(48000,0,0);
					return true;
				}));
		}
		actionQueue.push(new QueuedAction(() => { return true; }));
		
	}

	public virtual void say(string text, int s, string anim, bool toIdle){ this.say(text,s,anim, toIdle, 0f); }

	/// <summary>
	/// The anonymous object captures the arguments for the closures. If a duration is given, its
	/// step runs after _say and overrides the timer. _waitText still holds the text while voice
	/// audio plays, so the line lasts at least that long.
	/// </summary>
	public virtual void say(string text, int s, string anim, bool toIdle, float duration){

		var data = new {
			text = text, voice = s, animation = anim, toIdle = toIdle, duration = duration
		};

		this.actionQueue.push(new QueuedAction(() => { return true; }));
		this.actionQueue.push(new QueuedAction(() => this._say(data.text, data.voice, data.animation,data.toIdle)));
		if(data.duration > 0)
			this.actionQueue.push(new QueuedAction(() => { talkTextHide = Time.time + data.duration; return true;}));
		this.actionQueue.push(new QueuedAction(() => this._waitText()));
		this.actionQueue.push(new QueuedAction(() => { return true; }));
	}
	
	/// <summary>
	/// Time is in seconds, counted by summing Time.deltaTime. For example, wait(2) at 60 fps
	/// finishes after about 120 frames.
	/// </summary>
	public virtual void wait(int time){
		var data = new {
			time = time
		}; 
		
		this.actionQueue.push(new QueuedAction(() => {
			this.waitTime = data.time;
			this.waitTimeConsumed = 0;
			return true;
		}));
		
		this.actionQueue.push(new QueuedAction(() => {
			this.waitTimeConsumed+= Time.deltaTime;
			return this.waitTimeConsumed >= waitTime;
		}));
	}
	
	/// <summary>
	/// Queued, so the item is removed and the inventory GUI rebuilt only when the step is reached.
	/// </summary>
	public virtual void drop(string i){
		
		var data = new {
			id = i
		};
		
		this.actionQueue.push(new QueuedAction(() => {
			
			AppObject.unselectItem();
			this.inventory.removeItemByID( data.id);
			
			AppObject.gui.generateInventoryObjects();
			return true;
		}));
		
		
	}
	
	/// <summary>
	/// Queues a step that completes immediately, taking one Update.
	/// </summary>
	public virtual void enableWaypoints(string id){
		this.actionQueue.push(new QueuedAction(() => {
			return true;
		}));
	}
	
	public virtual void disableWaypoints( string id){

		this.actionQueue.push(new QueuedAction(() => {
			return true;
		}));
	}
	
	/// <summary>
	/// Marks the item's internalID+"Cogido" var true, adds the item, notifies the InventoryButton
	/// and rebuilds the GUI, all inside one queued step.
	/// </summary>
	public virtual void addItem(string i){
		var data = new {
			id = i
		};
		
		this.actionQueue.push(new QueuedAction(() => {
			
			var item = new Item(data.id);
			AppObject.setVar(item.internalID+"Cogido",true);
			this.inventory.addItem(item);
			var gobject = AppObject.getGameObject("InventoryButton");
			(gobject.GetComponent(typeof(InventoryButton)) as InventoryButton ).take(item);
			AppObject.gui.generateInventoryObjects();
			return true;
		}));
		
		
	}
	
	public virtual void take(ItemInterface i, object onSuccess){ this.take(i, onSuccess, "Default"); }
	
	/// <summary>
	/// Runs between queued cut-scene start and end steps. The Down-to-DownLeft turn happens at call
	/// time, not in the queue. The pickup step waits until animationStatus() is at least 0.5, then
	/// adds the item, deactivates its object and sets its var. The last step waits for the
	/// animation to finish, goes Idle, notifies the InventoryButton and calls a truthy onSuccess
	/// with no arguments.
	/// </summary>
	public virtual void take(ItemInterface i, object onSuccess, string animation){

		var data = new {
			data = i,
			onSuccess = onSuccess
		};
		
		Debug.Log("ANIMATION "+animation);

		this.startCutScence();

		if(animation=="Default"){
			if(this.direction== ActorDirection.Down) this._setDirection(ActorDirection.DownLeft);
			this.actionQueue.push(new QueuedAction(() => { return this._setStatus(ActorStatus.Taking); }));
		}
		else
			this.actionQueue.push(new QueuedAction(() => { animationController.playAnimation(animation); return true; }));

		this.actionQueue.push(new QueuedAction(() => {
			var status = this.getAnimationController().animationStatus();
			if(status < 0.5)
				return false;
			this.inventory.addItem(data.data.getItem());
			data.data.gameObject.SetActive(false);

			Debug.Log("Var cogido "+data.data.getItem().internalID+ "Cogido");
			AppObject.setVar(data.data.getItem().internalID+"Cogido",true);

			return true;
		}));

		this.actionQueue.push(new QueuedAction(() => {
			if(!this.getAnimationController().isAnimationComplete())
				return false;

			this._setStatus(ActorStatus.Idle);
			var gobject = AppObject.getGameObject("InventoryButton");
			(gobject.GetComponent(typeof(InventoryButton)) as InventoryButton ).take(data.data.getItem());


			if(Boo.Lang.Runtime.RuntimeServices.ToBool(data.onSuccess)){
				var callback= data.onSuccess as Boo.Lang.ICallable;  
				callback.Call(new object[0]);
			}
			return true;
		}));
		
		this.endCutScence();
	}
		
	/// <summary>
	/// updateAnimation is called again because _setStatus does nothing when the status is already
	/// Idle; this way the stand animation is replayed anyway.
	/// </summary>
	public virtual void setIdle(){
		Debug.Log("ME PONENE IDLE "+name);
		this._setStatus(ActorStatus.Idle);
		this.updateAnimation();

	}
	
	public virtual bool isBusy(){
		return !getAnimationController().isAnimationComplete();
	}

	public virtual ActorStatus getStatus(){
		return status;
	}

	public virtual Transform getTransform(){
		return transform;
	}
	
	/// <summary>
	/// Takes x and y as world coordinates directly; the bool is not read.
	/// </summary>
	public virtual void goTo(int x,int y,bool b){
		_goTo(x,y);
	}
	
	/// <summary>
	/// Converts screen coordinates to world space at the near clip plane before routing.
	/// </summary>
	public virtual void goTo(int x,int y){
		var point = Camera.main.ScreenToWorldPoint(new Vector3(x,y,Camera.main.nearClipPlane));
		_goTo(point.x,point.y);
	}
	
	public virtual void goTo(Vector3 hit){
		_goTo(hit.x,hit.y);
	}
	
	public virtual void goTo(GameObject item){
		_goTo(item.transform.position.x,item.transform.position.y);
	}
	
	public virtual void goTo(string item){
		var go = AppObject.getGameObject(item);
		_goTo(go.transform.position.x,go.transform.position.y);
	}

	/// <summary>
	/// Removes the head step without running it.
	/// </summary>
	public virtual void shiftQueue(){this.actionQueue.Shift(); }
	
	/// <summary>
	/// Hides an open inventory, starts the conversation, then sets the standard cursor on the
	/// following frame.
	/// </summary>
	public virtual void initConversation(int id, int state){

		var data = new {
			convId = id,
			state = state
		};
		
		addToQueue(new QueuedAction(() => {
			if(AppObject.gui.isInventoryOpen())
				AppObject.gui.hideInventory();
			
			AppObject.setConversation(data.convId, data.state);
			return true;
		}));
		addToQueue(new QueuedAction(() => {
			AppObject.setCursor("standard");
			return true;
		}));
	}

	public virtual void initConversation(int id){

		var data = new {
			convId = id
		};
		
		addToQueue(new QueuedAction(() => {
			AppObject.setConversation(data.convId);
			return true;
		}));
		addToQueue(new QueuedAction(() => {
			AppObject.setCursor("standard");
			return true;
		}));
	}
	
	
	public virtual void animationFrame(){
		
		
	}

	/// <summary>
	/// The size-change cleanup, callback update and animation update run even when the actor is not
	/// actionable. After that, at most one queue step runs per frame.
	/// </summary>
	public virtual void Update(){
		if(waitChangeSize)
			doWaitChangeSize();

		if(callbackInstance)
			callbackInstance.Update();

		if(animationController != null)
		    animationController.Update();

		if(!isActionable)
			return;

		if(!firstUpdate){
			firstUpdate=true;
			_redimByBackground();
		}

		if(actionQueue.Count > 0){
			
			var cb = actionQueue[0] as Boo.Lang.ICallable;
			var callbackResponse = cb.Call(new object[0]);
			
			if(Boo.Lang.Runtime.RuntimeServices.ToBool(callbackResponse))
				actionQueue.Shift();
		}
	}

	/// <summary>
	/// Stores the duration and the start time; _waitTimeConsumed becomes true once more than f
	/// seconds have passed. With 0.05, each turn step lasts about three frames at 60 fps.
	/// </summary>
	void _setWaitTime(float f){
		waitTime2 = f;
		waitTimeConsumed = Time.time;
	}

	bool _waitTimeConsumed(){
		return Time.time-waitTimeConsumed > waitTime2;
	}

	/// <summary>
	/// Maps the angle to one of eight directions and rotates by the shorter way around a ring 0–7.
	/// For example, from 1 to 7: diff 6, other way 2, so two steps of -1. A tie at 4 goes +1. An
	/// angle exactly on a boundary, such as 60, matches no range and leaves the default value.
	/// </summary>
	void turnTo(Vector2 to){
		var angle = getAngle(transform.position,to);
		
		ActorDirection addD = default(ActorDirection);
		
		if(angle>20 && angle<60) addD= ActorDirection.DownLeft;
		if(angle>60 && angle<115) addD =ActorDirection.Down;
		if(angle>115 && angle<160) addD = ActorDirection.DownRight;
		if(angle>160 && angle<190) addD = ActorDirection.Right;
		if(angle>190 && angle<270) addD = ActorDirection.UpRight;
		if(angle>270 && angle<315) addD = ActorDirection.Up;
		if(angle>315 && angle<355) addD = ActorDirection.UpLeft;
		if(angle>355 || angle<20) addD = ActorDirection.Left;

		var lastValue = (int)this.direction;
		var val = (int)addD;
		
		var diff = Mathf.Abs( val -  lastValue);
		var otherDiff = Mathf.Abs(8-diff);
		
		var min = diff;
		
		if(otherDiff < diff ){
			min = otherDiff;
			this._pointTemp = -1;
		}else
			this._pointTemp = 1;
		
		// Each rotation step moves one position and wraps 7→0 or 0→7, then a wait step holds it
		// for 0.05 seconds.
		this.actionQueue.push(new QueuedAction(() => {
			this._setStatus(ActorStatus.Idle);
			return true;
		}));
		
		for(var i=0;i<min;i++){
		
			this.actionQueue.push(new QueuedAction(() => {
				var newVal = (int)this.direction;
				newVal += this._pointTemp;
				if(newVal>7)
					newVal = 0;
				if(newVal < 0)
					newVal = 7;
				this._setDirection((ActorDirection)newVal);
				this._setWaitTime(0.05f);
			return true; }));
				
			this.actionQueue.push(new QueuedAction(() => { return this._waitTimeConsumed(); }));
		}
	}
	
	private void _createBackgroundPointer(){
		var obj =  AppObject.getGameObject("Fondo");
		this.backgroundPointer = obj.GetComponent(typeof(Background)) as Background;
	}
	
	
	/// <summary>
	/// If there is no "colliders" object, the target is unchanged. For the first child collider
	/// containing the target, the target is pushed one unit past the nearest edge. maxX is the left
	/// edge and minX the right. Edges at or beyond the background's half-size become 10000, so they
	/// never win.
	/// </summary>
	private Vector2 checkCollider(float toX, float toY){
		
		
		if(!AppObject.getGameObject("colliders"))
			return new Vector2(toX,toY);
		
		if(! this.backgroundPointer)
			this._createBackgroundPointer();
		
		var colliders = AppObject.getGameObject("colliders");
		
		foreach( Transform col in colliders.transform){

			if(!col.collider.bounds.Contains(new Vector3(toX,toY,0) ) )
				continue;
			
			int posY = (int)(backgroundPointer.getProcessedHeight() / 2);
			int negY = (int)(0- backgroundPointer.getProcessedHeight() / 2);
			int negX = (int)(0- backgroundPointer.getProcessedWidth() / 2);
			int posX = (int)(backgroundPointer.getProcessedWidth() / 2);
			
			var maxX = Mathf.RoundToInt(col.collider.bounds.center.x - col.collider.bounds.extents.x);
			var minX = Mathf.RoundToInt(col.collider.bounds.center.x + col.collider.bounds.extents.x);
			var maxY = Mathf.RoundToInt(col.collider.bounds.center.y + col.collider.bounds.extents.y);
			var minY = Mathf.RoundToInt(col.collider.bounds.center.y - col.collider.bounds.extents.y);
			
			if(minY <= negY)
				minY = 10000;
			if(maxY >= posY)
				maxY = 10000;
			if(maxX <= negX)
				maxX = 10000;
			if(minX >= posX)
				minX = 10000;
			
			// Example: a box centred at (0,0) with extents (100,50) and target (90,10) gives
			// distances 190, 10, 40 and 60, so the result is (101,10). If no distance is strictly
			// smallest, the loop logs and moves on to the next collider.
			var unoX = Mathf.Abs(maxX - toX);
			var dosX = Mathf.Abs(minX - toX);
			var unoY = Mathf.Abs(maxY - toY);
			var dosY = Mathf.Abs(minY - toY);
			
			if(unoX<dosX && unoX < unoY && unoX<dosY)
				return new Vector2(maxX-1,toY);
			
			if(dosX<unoX && dosX < unoY && dosX < dosY)
				return new Vector2(minX+1,toY);
			
			if(unoY<dosX && unoY < unoX && unoY < dosY)
				return new Vector2(toX,maxY+1);
			
			if(dosY< dosX && dosY <unoX && dosY < unoY)
				return new Vector2(toX,minY-1);
			
			Debug.Log(maxX+" "+minX+" "+maxY+" "+minY);
			
			
			
		}

		
		return new Vector2(toX,toY);
	}
	
	
	
	/// <summary>
	/// Casts from the start to the target on layer 13. Nothing is added if nothing is hit or the
	/// target lies inside the hit collider. Otherwise, the edge holding the rounded hit point
	/// decides which corner waypoints to queue, without their own collision checks. The method then
	/// recurses from the last corner toward the target.
	/// </summary>
	private void checkCollision(float fromX, float fromY, float toX, float toY){
		
		var layerMask = 1<<13; //show only this layer.
		var hitPoint = new RaycastHit();
		

		var from = new Vector3(fromX, fromY,0);
		
		Debug.DrawLine( from, new Vector3(toX,toY,0), Color.red, 10, false ) ;
		if(!Physics.Linecast(   from, new Vector3(toX,toY,0 ), out hitPoint, layerMask)){
			return;
		}
		
		var bound = hitPoint.collider.bounds;

		if(bound.Contains( new Vector3(toX,toY,hitPoint.collider.transform.position.z) ) ){
			return;
		}



		
		Debug.Log("DETECTO COLISION");
		
		
		var point = new Vector2(Mathf.RoundToInt(hitPoint.point.x),Mathf.RoundToInt(hitPoint.point.y));


		
		var maxX = Mathf.RoundToInt(hitPoint.collider.bounds.center.x - hitPoint.collider.bounds.extents.x);
		var minX = Mathf.RoundToInt(hitPoint.collider.bounds.center.x + hitPoint.collider.bounds.extents.x);
		var maxY = Mathf.RoundToInt(hitPoint.collider.bounds.center.y + hitPoint.collider.bounds.extents.y);
		var minY = Mathf.RoundToInt(hitPoint.collider.bounds.center.y - hitPoint.collider.bounds.extents.y);

		
		
		float middleX = 0;
		float middleY = 0;
		
		
		
		// Top edge: goes around the side nearer the target's x. If the target is not past that
		// side, it continues down that side to the bottom corner.
		if(point.y == maxY){
			Debug.Log("COLISION ARRIBA");
			var diffRight = Mathf.Abs(toX - minX);
			var diffLeft = Mathf.Abs(toX - maxX);
			
			Debug.Log("diffRight "+diffRight+"   diffLeft "+diffLeft);


			if(diffRight < diffLeft){
				_goTo(minX+1,maxY+1,false);

				if(toX < minX){
					_goTo(minX+1,minY-1,false);
					middleX= minX+1;
					middleY =minY-1;
				}else{
					middleX = minX+1;
					middleY = maxY+1;
				}
			}else{
				_goTo(maxX-1,maxY+1,false);

				if(toX > maxX){
					_goTo(maxX-1,minY-1,false);
					middleX = maxX-1;
					middleY = minY-1;}
				else{
					middleX = maxX-1;
					middleY = maxY+1;
				}
			}
		}
		if(point.y == minY){
			Debug.Log("COLISION ABAJO");
			var diffRight = Mathf.Abs(toX - minX);
			var diffLeft = Mathf.Abs(toX - maxX);
			if(diffRight < diffLeft){
				_goTo(minX+1,minY-1,false);
				
				if(toX < minX){
					_goTo(minX+1,maxY+1,false);
					middleX = minX+1;
					middleY = maxY+1;
				}
				else
				{
					middleX = minX+1;
					middleY = minY-1;
				}
			}else{
				_goTo(maxX-1,minY-1,false);
				
				if(toX > maxX){
					_goTo(maxX-1,maxY+1,false);
					middleX = maxX-1;
					middleY = maxY+1;
				}
				else{
					middleX = maxX-1;
					middleY = minY-1;
				
				}
			}
		}
		// Left edge: goes over the top only when the target is above the hit and the top is
		// nearer; otherwise it goes below. The crossing to the right corner happens when the
		// target lies within the box's vertical span.
		if(point.x == maxX){
			Debug.Log("COLISION IZQUIERDA");
			
			var hUp = Mathf.Abs( point.y - maxY);
			var hDown = Mathf.Abs( point.y - minY);
			
			if(toY > point.y && hUp < hDown){
				Debug.Log("VOY ARRIBA");
				_goTo(maxX-1,maxY+1,false);
				
				if(toY < maxY){
				
					Debug.Log("VOY A LA DERECHA");
					_goTo(minX+1,maxY+1,false);
					middleX = minX+1;
					middleY = maxY+1;
				}
				
				else{
					middleX = maxX-1;
					middleY = maxY+1;
				}
			}
			else{
				Debug.Log("VOY ABAJO");
				_goTo(maxX-1,minY-1,false);
				
				if(toY > minY){
					Debug.Log("VOY A LA DERECHA");
					_goTo(minX+1,minY-1,false);
					middleX = minX+1;
					middleY = minY-1;
				}
				
				else{
					Debug.Log("VOY A LA IZQUIERDA");
					middleX = maxX-1;
					middleY = minY-1;
				}
					

				
			}
			
		}
		// Right edge: chooses over or under only by whether the target is above the hit point.
		if(point.x == minX){
			Debug.Log("COLISION DERECHA");
			
			
			if(toY > point.y){
				Debug.Log("VOY ARRIBA");
				_goTo(minX+1,maxY+1,false);
				
				
				if(toY < maxY ){
					Debug.Log("VOY A LA IZQUIERDA");
					_goTo(maxX-1,maxY+1,false);
					middleX = maxX-1;
					middleY = maxY+1;
				}
				
				else{
					middleX = minX+1;
					middleY = maxY+1;
				}		
				
			}
			else{
				Debug.Log("VOY ABAJO");
				_goTo(minX+1,minY-1,false);
				
				if(toY > minY){
					Debug.Log("VOY A LA IZQUIERDA");
					_goTo(maxX-1,minY-1,false);
					middleX = maxX-1;
					middleY = minY-1;
				}
				
				else{
					Debug.Log("VOY A LA DERECHA");
					middleX = minX+1;
					middleY = minY-1;
				}
				
			}
			
		}

		// Each _goTo adds two steps, so the recursion stops once about 50 moves are queued. If the
		// hit point matched no edge, the middle values stay 0 and the next check starts from
		// (0,0).
		if(this.actionQueue.length > 100)
			Debug.Log("ERROR: MUCHO EN COLA "+this.actionQueue.length);
		else
			this.checkCollision(middleX,middleY,toX,toY);

	}
	
	private void _goTo(float toX,float toY){
		this._goTo(toX,toY,true);
	}
	
	/// <summary>
	/// All routing is computed from the current transform position at call time. Detour moves are
	/// pushed by checkCollision before the final move, so they run first. The target is first moved
	/// out of any collider by checkCollider.
	/// </summary>
	private void _goTo(float toX,float toY,bool checkCollision){
		
		var data = new Vector2(toX, toY);
		
		Vector2 coli;
		
		if(checkCollision){
			coli= checkCollider(data.x, data.y);
			data.x = coli.x;
			data.y = coli.y;

			this.checkCollision(transform.position.x, transform.position.y, data.x, data.y);

		}

		actionQueue.push(new QueuedAction(() => {
			Debug.DrawLine(new Vector3(transform.position.x,transform.position.y,0)  ,new Vector3(data.x,data.y,0),Color.white,5,false);
			return true;
		}));
		
		// Re-setting Walking every frame is a no-op after the first one. The step repeats until
		// _move reports arrival.
		actionQueue.push(new QueuedAction(() => {
			this._setStatus(ActorStatus.Walking);

			return this._move(AppObject.roundInt(data.x) , AppObject.roundInt(data.y));
		}));
	}
	
	public virtual int totalTasks(){
		return this.actionQueue.Count;
	}

	/// <summary>
	/// Moves one frame's step of deltaTime*speed toward the target, passing the result through
	/// AppObject.roundInt. Diagonal moves scale both axes by 0.75. An axis within one step of its
	/// target snaps to it. For example, speed 300 at 0.016 s moves 4.8 straight or 3.6 per axis
	/// diagonally. On arrival it goes Idle and returns true.
	/// </summary>
	bool _move(float toX,float toY){

		var posX = AppObject.roundInt(transform.position.x);
		var posY = AppObject.roundInt(transform.position.y);
		
		var from = new Vector2(posX,posY);
		var to = new Vector2(toX,toY);
		
		var matrixposX=0.0f;
		var matrixposY=0.0f;
		
		var lastDir = direction;

		var calculatedSpeed = (Time.deltaTime * speed);
		
		if(Vector2.Distance(from,to)<150)
			endingMoving=true;
		else
			endingMoving=false;
		
		if(from.x<to.x){
			matrixposX = calculatedSpeed;
			lastDir = ActorDirection.Right;
		}
		if(from.x >to.x){
			matrixposX = 0 - calculatedSpeed;
			lastDir = ActorDirection.Left;
		}
		
		if(from.y < to.y){ 
			matrixposY = calculatedSpeed;
			if(lastDir == ActorDirection.Right){
				lastDir = ActorDirection.UpRight;
				matrixposX *= 0.75f;
				matrixposY = calculatedSpeed * 0.75f;
			}
			else if(lastDir == ActorDirection.Left){
				lastDir = ActorDirection.UpLeft;
				matrixposY = calculatedSpeed * 0.75f;
				matrixposX *= 0.75f;
			}
			else lastDir = ActorDirection.Up;
		}
		if(from.y > to.y){
			matrixposY = 0 - calculatedSpeed;
			if(lastDir == ActorDirection.Right){
				matrixposY = 0 - calculatedSpeed *0.75f;
				matrixposX *= 0.75f;
				lastDir = ActorDirection.DownRight;
			}
			else if(lastDir == ActorDirection.Left){
				matrixposY = 0 - calculatedSpeed *0.75f;
				matrixposX *= 0.75f;
				lastDir = ActorDirection.DownLeft;
			}
			else lastDir = ActorDirection.Down;
		}
		
		from.y = AppObject.roundInt(from.y + matrixposY);
		from.x = AppObject.roundInt(from.x + matrixposX);
		
		if(Mathf.Abs(from.x - to.x) < calculatedSpeed){
			from.x = to.x;
		}
		
		if(Mathf.Abs(from.y - to.y) < calculatedSpeed){
			from.y = to.y;
		}
		
		transform.position = new Vector3(transform.position.x, from.y, transform.position.z);
		
		transform.position = new Vector3(from.x, transform.position.y, transform.position.z);

		this._setDirection(lastDir);
		
		this._redimByBackground();
		
		if(from == to){
			transform.position = new Vector3(transform.position.x, Mathf.Round(transform.position.y), transform.position.z);
			
			transform.position = new Vector3(Mathf.Round(transform.position.x), transform.position.y, transform.position.z);
			
			this._setStatus(ActorStatus.Idle);
			return true;
		}
		
		return false;
		
	}	
	
	/// <summary>
	/// Only two results are produced: Right when its own collider bounds intersect any
	/// Collisionable's collider, otherwise No.
	/// </summary>
	public virtual CollisionDir checkCollision(){
		var meCollider =GetComponent(typeof(Collider)) as Collider;
		var others = FindObjectsOfType(typeof(Collisionable)) as Collisionable[];

		foreach(Collisionable ua in others){
			var other = ua.GetComponent(typeof(Collider)) as Collider;

			if(meCollider.bounds.Intersects(other.bounds)){
				return CollisionDir.Right;
			}

		}


		return CollisionDir.No;
	}

	public virtual void redim(int s){
		this.redim(name, s);
	}

	/// <summary>
	/// Queued. Sets the named object's x and y scale to size and its z position to -size; for
	/// example, 80 gives scale 80 and z -80.
	/// </summary>
	public virtual void redim(string a, int s){
		var data = new {
			name = a,
			size = s
		};
		
		actionQueue.push(new QueuedAction(() => {
			
			Debug.Log("Pido "+data.name);
			var cuerpo = AppObject.getGameObject(data.name);
			Debug.Log(cuerpo);
			Debug.Log(cuerpo.GetType());
			
			var scale = cuerpo.transform.localScale;
			scale.x = data.size;
			cuerpo.transform.localScale = scale;
			
			scale = cuerpo.transform.localScale;
			scale.y = data.size;
			cuerpo.transform.localScale = scale;
			
			var zSize = 0 -data.size;
			
			var posNeg = cuerpo.transform.position;
			posNeg.z = zSize;
			cuerpo.transform.position = posNeg;
			
			return true;
		}));

	}
	
	public virtual void setColor(Color c){
		(renderer as SpriteRenderer).color = c;
		this.originalColor = c;
	}
	


	
	/// <summary>
	/// Asks Background for a size ratio and a light value at the integer position. Light is
	/// subtracted from each colour channel, leaving alpha. A zero ratio stops after tinting.
	/// Otherwise speed, depth and scale follow. For example, y 0 with background height 1080 gives
	/// 568/540*100 = 105, so z is -105; ratio 0.8 gives scale 80 and speed 4.
	/// </summary>
	public virtual void _redimByBackground(){
		
		if(this.ignoreResize)
			return;
		
		if(!this.backgroundPointer)
			this._createBackgroundPointer();
		
		var ratio = this.backgroundPointer.getSize((int)this.transform.position.x, (int)this.transform.position.y);

		float light = this.backgroundPointer.getLight((int)this.transform.position.x, (int)this.transform.position.y);
		
		if(renderer){
			var spriteRenderer = this.renderer as SpriteRenderer;
			var color = spriteRenderer.color;
			color.r = originalColor.r - light;
			color.g = originalColor.g - light;
			color.b = originalColor.b - light;
			spriteRenderer.color = color;
		}

		if(ratio == 0)
			return;

		this.speed = (int)(originalSpeed * ratio);

		var midPosition = this.backgroundPointer.getHeight() / 2;
		var y = (int)(1080 - (this.transform.position.y + 512) );
		
		int percent = (int)(y *1.0f / midPosition * 100);
		var invertedPercent = 0-percent;
		this.transform.position = new Vector3(this.transform.position.x, this.transform.position.y, invertedPercent);
		this.transform.localScale = new Vector3(Mathf.Round(ratio * 100), this.transform.localScale.y, this.transform.localScale.z);
		
		this.transform.localScale = new Vector3(this.transform.localScale.x, Mathf.Round(ratio * 100), this.transform.localScale.z);
	
	}
	
	/// <summary>
	/// Goes Idle before clearing; unlike Stop, any "step" notification fires while the queue still
	/// holds its steps.
	/// </summary>
	public virtual void emptyQueue(){
		this._setStatus(ActorStatus.Idle);

		actionQueue.Clear();
	}
	
	public virtual void setStatus(ActorStatus s) {
		this._setStatus(s);
	}

	/// <summary>
	/// Returns false when the status is unchanged, so a queued step returning this result repeats.
	/// Leaving Walking for Idle fires the "step" event.
	/// </summary>
	bool _setStatus(ActorStatus s){

		if(s == status)
			return false;

		if(status == ActorStatus.Walking && s == ActorStatus.Idle)
			notifyEvent("step");

		status = s;
		this.updateAnimation();
		
		return true;
	}

	/// <summary>
	/// The name is status plus direction; for example, Walking facing UpLeft plays "WalkUpLeft".
	/// This replaces any custom animation set through playAnimation.
	/// </summary>
	void updateAnimation(){
		var animation_name = "";
		var status_name = "";

		if(status == ActorStatus.Taking)
			status_name = "Take";
		if(status == ActorStatus.Idle)
			status_name = "Stand";
		if(status == ActorStatus.Walking)
			status_name = "Walk";
		if(status == ActorStatus.Talking)
			status_name = "Talk";

		if(direction == ActorDirection.Down)
			animation_name= "Down";
		if(direction == ActorDirection.DownLeft)
			animation_name= "DownLeft";
		if(direction == ActorDirection.DownRight)
			animation_name= "DownRight";
		if(direction == ActorDirection.Up)
			animation_name= "Up";
		if(direction == ActorDirection.UpLeft)
			animation_name= "UpLeft";
		if(direction == ActorDirection.UpRight)
			animation_name= "UpRight";
		if(direction == ActorDirection.Left)
			animation_name= "Left";
		if(direction == ActorDirection.Right)
			animation_name= "Right";

		_animation = status_name +animation_name;
		animationController.playAnimation(status_name +animation_name);
	}

	/// <summary>
	/// Records the name so getAnimationName reports custom animations as well as status-based ones.
	/// </summary>
	public virtual void playAnimation(string anim){
		_animation = anim;
		animationController.playAnimation(anim);
	}
	
	public virtual void setDirection(object direction, bool update){
		this._setDirection((ActorDirection)direction, update);
	}
	
	public virtual void setDirection(object direction){
		this._setDirection((ActorDirection)direction, true);
	}

	void _setDirection(ActorDirection direction){
		this._setDirection(direction, true);
	}
	
	/// <summary>
	/// Returns false when the direction is unchanged. With update false, only the field changes and
	/// the current animation keeps playing.
	/// </summary>
	bool _setDirection(ActorDirection d, bool update){

		if(d == direction)
			return false;
		direction = d;

		if(update)
			this.updateAnimation();

		return true;
	}
	
	/// <summary>
	/// Zeroing the timer makes the next _waitText end the text as soon as no audio plays.
	/// </summary>
	public virtual void forceTextEnd(){
		if(this.sound.isPlaying)
			this.sound.Stop();
		this.talkTextHide = 0f;
	}
	
	/// <summary>
	/// Clears all six texts and hides the container. It relies on _say having created the container
	/// through putText.
	/// </summary>
	bool _endText(){
		this.putText(string.Empty);	
		
		textContainer.SetActive(false);
		
		if(this._endAnimation)	
			this._setStatus(ActorStatus.Idle);

		this._endAnimation = true;
		return true;
	}
	
	/// <summary>
	/// Waits while voice audio plays. After that, it ends at once if no timer is set, or else waits
	/// until Time.time reaches talkTextHide.
	/// </summary>
	bool _waitText(){
		if(this.sound.isPlaying)
			return false;
		if(!this.sound.isPlaying && this.talkTextHide ==0)
			return this._endText();
		if( this.talkTextHide > Time.time)
			return false;
		return this._endText();
	}
	/// <summary>
	/// Atan2 converted to degrees and shifted by 180, giving 0–360: a target to the right gives
	/// 180, straight down 90, straight up 270 and to the left 360.
	/// </summary>
	public virtual float getAngle(Vector2 fromVector, Vector2 toVector){
		return 180 +( Mathf.Atan2((toVector.y - fromVector.y),(toVector.x - fromVector.x)) * 180 ) / Mathf.PI;
	}
	
	public virtual string getAnimationName(){
		return _animation;
	}
	
	/// <summary>
	/// With toTalk, only the relative x is used, choosing DownLeft or DownRight. A missing object
	/// logs and completes the step.
	/// </summary>
	public virtual void look(string point, bool toTalk){
		var data = new {
			point = point,
			toTalk = toTalk
		};
		actionQueue.push(new QueuedAction(() => {
			Debug.Log("Miro a "+data.point);
			var hit = AppObject.getGameObject(data.point);
			if(!hit){
				Debug.Log("No he podido mirar a "+data.point);
				return true;
			}
			
			if(data.toTalk){
				if(hit.transform.position.x < transform.position.x)
					this._setDirection(ActorDirection.DownLeft);
				else
					this._setDirection(ActorDirection.DownRight);
				return true;
			}
			
			var posPoint = hit.transform.position;
			
			var fromVector = new Vector2(
				this.transform.position.x,
				this.transform.position.y
			);
			
			var toVector = new Vector2(
				posPoint.x,
				posPoint.y
			);
			
			// The arguments are reversed relative to turnTo, so the angle runs from target to
			// actor and the table is rotated to match. For example, a target to the right gives
			// 360, which maps to Right.
			var angle = this.getAngle(toVector,fromVector);
			
			if(angle>20 && angle<60) this._setDirection(ActorDirection.UpRight);
			if(angle>60 && angle<115) this._setDirection(ActorDirection.Up);
			if(angle>115 && angle<160) this._setDirection(ActorDirection.UpLeft);
			if(angle>160 && angle<190) this._setDirection(ActorDirection.Left);
			if(angle>190 && angle<270) this._setDirection(ActorDirection.DownLeft);
			if(angle>270 && angle<315) this._setDirection(ActorDirection.Down);
			if(angle>315 && angle<355) this._setDirection(ActorDirection.DownRight);
			if(angle>355 || angle<20) this._setDirection(ActorDirection.Right);
			
			Debug.Log(angle);
			
			return true;
		}));
	}
	
	/// <summary>
	/// Sets the hide time immediately, not through the queue.
	/// </summary>
	public virtual void textSeconds(float s){
		this.talkTextHide = Time.time + s;
	}

	/// <summary>
	/// Plays the voice clip "Sounds/Voices/"+s if it loads. Otherwise the text shows for
	/// round(length*0.05) seconds, with a minimum of 2; for example, 100 characters give 5 seconds
	/// and 20 characters give 2. A "Default" animation on "Heroe" only turns it toward a down
	/// diagonal.
	/// </summary>
	bool _say(string text, int s, string anim, bool toIdle){
		
		var waitMin = 2;

		this._setStatus(ActorStatus.Talking);

		this._endAnimation = toIdle;

		if(anim != "Default"){
			Debug.Log("Animacion "+anim);
			this.playAnimation(anim);
		}
		else if(this.name=="Heroe"){
			if(this.direction== ActorDirection.Down) this._setDirection(ActorDirection.DownLeft);
			if(this.direction== ActorDirection.Left || this.direction== ActorDirection.UpLeft) this._setDirection(ActorDirection.DownLeft);
			if(this.direction== ActorDirection.Right || this.direction== ActorDirection.UpRight) this._setDirection(ActorDirection.DownRight);
		}

		this.putText(text);

		textContainer.SetActive(true);
		
		var vClip = Resources.Load("Sounds/Voices/"+s) as AudioClip;
		
		if(vClip){
			
			this.sound.clip = vClip;
			
			this.sound.Play();
			
		}
		else {
			var seconds = Mathf.RoundToInt( text.Length * 0.05f);
			if(seconds<2) seconds=waitMin;
			this.talkTextHide = Time.time+seconds;
		}
		return true;
	}
	
	public virtual void OnDestroy(){
		if(animationController != null)
			animationController.destroy();
	}

	/// <summary>
	/// Adapts a Func&lt;bool&gt; to Boo's ICallable, so Update can call each step through Call and
	/// test the boxed result.
	/// </summary>
	private class QueuedAction : Boo.Lang.ICallable {
		private readonly Func<bool> action;

		public QueuedAction(Func<bool> action){
			this.action = action;
		}

		public object Call(object[] args){
			return action();
		}
	}
}
