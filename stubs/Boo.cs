// Stand-in for Boo's runtime (Boo.Lang.Runtime), written for this project: the one helper the
// converted scripts call.
using System;

namespace Boo.Lang.Runtime {
	public static class RuntimeServices {
		/// <summary>The value when it is already of the type, else Convert.ChangeType.</summary>
		public static object Coerce(object value, Type toType) {
			if (value == null || toType.IsInstanceOfType(value)) return value;
			return Convert.ChangeType(value, toType);
		}
	}
}
