// Stand-in for UnityScript's runtime (UnityScript.Lang), written for this project: its growable
// Array, doing only what the game's code calls.
using System.Collections.Generic;

namespace UnityScript.Lang {
	public class Array : List<object> {
		public int length { get { return this.Count; } }

		public void push(object o){ this.Add(o); }

		public object Shift(){
			var first = this[0];
			this.RemoveAt(0);
			return first;
		}
	}
}
