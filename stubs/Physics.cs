// Stand-in for Unity's engine (UnityEngine), written for this project: box colliders and a line
// cast against their bounds, doing only what the game's code calls. Unity itself can't be had here.
using System;

namespace UnityEngine {
	public abstract class Collider : Component {
		public abstract Bounds bounds { get; }
	}

	public class BoxCollider : Collider {
		public Vector3 center;
		public Vector3 size = new Vector3(1, 1, 1);

		public override Bounds bounds {
			get {
				var scale = this.transform.localScale;
				// Only this object's own scale applies here, while Unity's bounds follow the whole
				// world transform.
				return new Bounds(this.transform.position + this.center, new Vector3(this.size.x * scale.x, this.size.y * scale.y, this.size.z * scale.z));
			}
		}
	}

	public struct RaycastHit {
		public Collider collider;
		public Vector3 point;
	}

	public static class Physics {
		// The nearest point where the segment enters a live, active box on a layer of the mask;
		// boxes that hold the start point are skipped.
		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hit, int layerMask){
			hit = new RaycastHit();
			var nearest = float.MaxValue;
			foreach(BoxCollider box in Object.FindObjectsOfType(typeof(BoxCollider))){
				var bounds = box.bounds;
				if(!box.gameObject.activeSelf || (layerMask & (1 << box.gameObject.layer)) == 0 || bounds.Contains(start))
					continue;
				var enter = entry(start, end, bounds);
				if(enter < nearest){
					nearest = enter;
					hit.collider = box;
					hit.point = start + new Vector3((end.x - start.x) * enter, (end.y - start.y) * enter, (end.z - start.z) * enter);
				}
			}
			return hit.collider != null;
		}

		// The fraction of the segment at which it enters the bounds, or MaxValue when it misses them.
		static float entry(Vector3 start, Vector3 end, Bounds bounds){
			float[] s = { start.x, start.y, start.z }, e = { end.x, end.y, end.z };
			float[] min = { bounds.min.x, bounds.min.y, bounds.min.z }, max = { bounds.max.x, bounds.max.y, bounds.max.z };
			float enter = 0, leave = 1;
			for(var i = 0; i < 3; i++){
				var d = e[i] - s[i];
				if(d == 0){
					if(s[i] < min[i] || s[i] > max[i])
						return float.MaxValue;
					continue;
				}
				var t1 = (min[i] - s[i]) / d;
				var t2 = (max[i] - s[i]) / d;
				enter = Math.Max(enter, Math.Min(t1, t2));
				leave = Math.Min(leave, Math.Max(t1, t2));
			}
			return enter <= leave ? enter : float.MaxValue;
		}
	}
}
