using UnityEngine;

// The scene's picture ("Fondo"). Its size and light maps have the picture's size, and world point
// (0,0) is the picture's centre.
public class Background : MonoBehaviour {

	public Texture2D sizeMap;

	public Texture2D lightMap;

	public virtual float getSize(int x, int y){
		return this.readMap(this.sizeMap, x, y);
	}

	public virtual float getLight(int x, int y){
		return this.readMap(this.lightMap, x, y);
	}

	float readMap(Texture2D map, int x, int y){
		if(!map)
			return 0;
		var px = x + map.width / 2;
		var py = y + map.height / 2;
		if(px < 0 || py < 0 || px >= map.width || py >= map.height)
			return 0;
		return map.GetPixel(px, py).r;
	}

	Texture2D picture(){
		return (GetComponent(typeof(SpriteRenderer)) as SpriteRenderer).sprite.texture;
	}

	public virtual float getHeight(){
		return this.picture().height;
	}

	public virtual float getProcessedWidth(){
		return this.picture().width * transform.localScale.x;
	}

	public virtual float getProcessedHeight(){
		return this.picture().height * transform.localScale.y;
	}
}
