// Stand-in for Unity's engine (UnityEngine), written for this project: renderers, sprites,
// textures, animators, GUI texts and an orthographic camera, holding the values the game's code
// sets and reads. Nothing is drawn: Unity itself can't be had here.
namespace UnityEngine {
	public class Material {
		public Color color = Color.white;
	}

	public class Renderer : Component {
		public bool enabled = true;
		public Material material = new Material();
	}

	public class SpriteRenderer : Renderer {
		public Sprite sprite;
		public Color color = Color.white;
		public int sortingOrder;
	}

	public class Sprite : Object {
		public Texture2D texture;
	}

	public class Texture2D : Object {
		public int width, height;

		Color[] pixels;

		public Texture2D(int width, int height){ this.width = width; this.height = height; }

		public Color GetPixel(int x, int y){
			return this.pixels == null ? new Color(0, 0, 0, 0) : this.pixels[y * this.width + x];
		}

		public void SetPixel(int x, int y, Color c){
			if(this.pixels == null)
				this.pixels = new Color[this.width * this.height];
			this.pixels[y * this.width + x] = c;
		}
	}

	public class AnimationClip : Object {
		public float length;
	}

	public class RuntimeAnimatorController : Object {
		public AnimationClip[] animationClips = new AnimationClip[0];
	}

	public class Animator : Behaviour {
		public RuntimeAnimatorController runtimeAnimatorController;

		public string stateName { get; private set; }

		/// <summary>
		/// Unlike Unity's Animator, this stub only records the state name; nothing plays.
		/// </summary>
		public void Play(string stateName){ this.stateName = stateName; }
	}

	public class Font : Object {}

	public enum TextAnchor { LowerCenter }

	public enum TextAlignment { Center }

	public class GUIText : Behaviour {
		public string text;
		public TextAnchor anchor;
		public TextAlignment alignment;
		public Font font;
		public int fontSize;
		public Color color;
		public Vector2 pixelOffset;
	}

	public class Camera : Behaviour {
		public float orthographicSize = 5;
		public float nearClipPlane = 0.3f;

		/// <summary>
		/// Unlike Unity, where this is the first enabled camera tagged MainCamera, this stub
		/// returns the first camera found, whatever its tag.
		/// </summary>
		public static Camera main {
			get {
				var cameras = FindObjectsOfType(typeof(Camera));
				return cameras.Length == 0 ? null : (Camera)cameras[0];
			}
		}

		float halfWidth { get { return this.orthographicSize * Screen.width / Screen.height; } }

		public Vector3 ScreenToWorldPoint(Vector3 p){
			var c = this.transform.position;
			return new Vector3(c.x + (p.x / Screen.width * 2 - 1) * this.halfWidth, c.y + (p.y / Screen.height * 2 - 1) * this.orthographicSize, c.z + p.z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 p){
			return new Vector3(p.x / Screen.width, p.y / Screen.height, p.z);
		}

		public Vector3 WorldToViewportPoint(Vector3 p){
			var c = this.transform.position;
			return new Vector3(((p.x - c.x) / this.halfWidth + 1) / 2, ((p.y - c.y) / this.orthographicSize + 1) / 2, p.z - c.z);
		}
	}
}
