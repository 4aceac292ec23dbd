// Stand-in for Boo's runtime (Boo.Lang), written for this project: the callable that the actor's
// queued actions implement, and the truth test of its converted scripts.
namespace Boo.Lang {
	public interface ICallable {
		object Call(object[] args);
	}
}

namespace Boo.Lang.Runtime {
	public static class RuntimeServices {
		public static bool ToBool(object o){
			return o is bool ? (bool)o : o != null;
		}
	}
}
