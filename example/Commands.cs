/*
 * Runs one text line as a command: the line is split into words and the first word picks the
 * action. Some actions drive the host: frames, key presses, touch count and the mouse. call, set
 * and get reach a component on a scene object by reflection: Target finds the object, Member finds
 * a field or property, Value and Convert turn words into typed arguments, and Show turns the
 * answer into text. wifi lines go to Wifi.Run. Run catches every exception and prints it as one
 * "error:" line, so a bad line never stops the lines after it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;

// The host's lines: frames, keys, touches, the mouse, calls and fields by reflection, the phones.
public static class Commands {
	/// <summary>
	/// Both visibilities, instance and static; FlattenHierarchy also lets GetMethods return public
	/// and protected static methods inherited from base types.
	/// </summary>
	const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.FlattenHierarchy;
	/// <summary>
	/// Numbers are read and written with a dot whatever the machine's culture, so "0.5" always
	/// means one half.
	/// </summary>
	static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
	// The game's extension methods, looked up once
	static readonly MethodInfo[] Extensions = typeof(CoreGame).Assembly.GetTypes ()
		.Where (ty => ty.IsDefined (typeof(ExtensionAttribute), false))
		.SelectMany (ty => ty.GetMethods (BindingFlags.Public | BindingFlags.Static)).ToArray ();

	/// <summary>
	/// Blank lines and lines starting with # do nothing. A command missing a word indexes past the
	/// end of t; the exception lands in the catch below and prints as an error.
	/// </summary>
	public static void Run (string line) {
		List<string> t = Split (line);
		if (t.Count == 0 || t[0].StartsWith ("#")) return;
		try {
			switch (t[0]) {
			// A count of zero or below runs no frame.
			case "frames": for (int i = int.Parse (t[1], Inv); i > 0; i--) Host.Frame (); break;
			// press advances one frame after the key; hold and release only change the key state
			// and advance nothing.
			case "press": Host.Press (Key (t[1])); Host.Frame (); break;
			case "hold": Host.KeyDown (Key (t[1])); break;
			case "release": Host.KeyUp (Key (t[1])); break;
			case "touch": Host.touchCount = int.Parse (t[1], Inv); break;
			case "mouse":
				// The fourth word maps "down" to 1, "up" to -1 and anything else (a plain move) to
				// 0; the fourth word must be present.
				Host.Mouse (F (t[1]), F (t[2]), t[3] == "down" ? 1 : t[3] == "up" ? -1 : 0);
				Host.Frame ();
				break;
			case "call": Call (t); break;
			case "set": Set (t); break;
			case "get": Get (t); break;
			case "wifi": Wifi.Run (t); break;
			default: Console.WriteLine ("error: unknown command " + t[0]); break;
			}
		} catch (Exception e) {
			// Invoke wraps whatever the called method throws, so the inner exception is printed to
			// show the game's own error.
			if (e is TargetInvocationException) e = e.InnerException;
			// Exceptions thrown by this class are plain Exception and print only their message,
			// e.g. "error: no object Ball2"; others get their type first, e.g. "error:
			// FormatException: ...".
			Console.WriteLine ("error: " + (e.GetType () == typeof(Exception) ? "" : e.GetType ().Name + ": ") + e.Message);
		}
	}

	// Words split at spaces; "double quotes" keep a text with spaces together.
	static List<string> Split (string line) {
		List<string> r = new List<string> ();
		int i = 0;
		line = line.Trim ();
		while (i < line.Length) {
			if (line[i] == ' ' || line[i] == '\t') { i++; continue; }
			int s = i;
			// A quote counts only at the start of a word: a"b stays one word with the quote in it,
			// and "" gives an empty word.
			if (line[i] == '"') {
				int e = line.IndexOf ('"', i + 1);
				// With no closing quote the word runs to the end of the line, and i then passes
				// Length, which ends the loop.
				if (e < 0) e = line.Length;
				r.Add (line.Substring (i + 1, e - i - 1));
				i = e + 1;
				continue;
			}
			while (i < line.Length && line[i] != ' ' && line[i] != '\t') i++;
			// Example: call Ball "Text Label" x gives [call, Ball, Text Label, x].
			r.Add (line.Substring (s, i - s));
		}
		return r;
	}

	static float F (string s) { return float.Parse (s, Inv); }

	/// <summary>
	/// The key name ignores case; an unknown name throws, and Run prints it.
	/// </summary>
	static KeyCode Key (string s) { return (KeyCode)Enum.Parse (typeof(KeyCode), s, true); }

	// The target of call/set/get: the GameObject, its Transform, or its component by type name;
	// a dotted member (material.color) reads through the members before the last.
	static object Target (string objName, string compName, ref string member) {
		// Example: member "material.color" reads material from the component, returns that
		// material and leaves member as "color".
		object target = Target (objName, compName);
		string[] path = member.Split ('.');
		Type type;
		Action<object> setter;
		for (int i = 0; i < path.Length - 1; i++) {
			target = Member (target, path[i], out type, out setter);
			// A null link along the path stops here, before any later member is read from it.
			if (target == null) throw new Exception (path[i] + " is null");
		}
		member = path[path.Length - 1];
		return target;
	}

	/// <summary>
	/// GameObject and Transform are special names. Otherwise the first component whose own type or
	/// any base type matches, by short or full name, wins, so "Collider" finds a SphereCollider.
	/// </summary>
	static object Target (string objName, string compName) {
		GameObject go = Scenes.Find (objName);
		if (go == null) throw new Exception ("no object " + objName);
		if (compName == "GameObject") return go;
		if (compName == "Transform") return go.transform;
		foreach (Component c in go.GetComponents<Component> ()) {
			for (Type ty = c.GetType (); ty != null; ty = ty.BaseType) {
				if (ty.Name == compName || ty.FullName == compName) return c;
			}
		}
		throw new Exception ("no component " + compName + " on " + objName);
	}

	/// <summary>
	/// Words: call OBJECT COMPONENT METHOD ARGS.... The first method, in GetMethods order and then
	/// the extension methods, whose name matches and whose parameters take all the words is run.
	/// </summary>
	static void Call (List<string> t) {
		string name = t[3];
		object target = Target (t[1], t[2], ref name);
		List<string> args = t.GetRange (4, t.Count - 4);
		Type type = target.GetType ();
		// the target's own methods, then the game's extension methods that take it
		foreach (MethodInfo m in type.GetMethods (All).Concat (Extensions)) {
			if (m.Name != name || m.IsGenericMethodDefinition) continue;
			ParameterInfo[] ps = m.GetParameters ();
			// the store's results come from the store alone
			if (ps.Any (p => p.ParameterType.Namespace == "UnityEngine.Purchasing")) throw new Exception (name + " takes the store's answer: only the store calls it");
			bool extension = m.IsDefined (typeof(ExtensionAttribute), false);
			// An extension's first parameter must accept the target; only the parameters after it
			// take the words.
			if (extension && !ps[0].ParameterType.IsInstanceOfType (target)) continue;
			object[] values;
			// A method whose parameters don't fit the words is passed over, and the search goes on
			// to the next one.
			if (!Convert (ps.Skip (extension ? 1 : 0).ToArray (), args, out values)) continue;
			if (extension) values = values.Prepend (target).ToArray ();
			object result = m.Invoke (m.IsStatic ? null : target, values);
			// A void method prints nothing; any other prints its result, "null" included.
			if (m.ReturnType != typeof(void)) Console.WriteLine (Show (result));
			return;
		}
		// The count is of words, not parameters: a Vector3 argument takes three words.
		throw new Exception ("no method " + name + " with " + args.Count + " arguments on " + type.Name);
	}

	/// <summary>
	/// Words: set OBJECT COMPONENT MEMBER VALUE.... The member is read first only to learn its type
	/// and get its setter, so a property getter runs too. Every word must be used: set Ball
	/// Transform position 1 2 3 takes exactly three floats.
	/// </summary>
	static void Set (List<string> t) {
		string name = t[3];
		object target = Target (t[1], t[2], ref name);
		List<string> args = t.GetRange (4, t.Count - 4);
		Type type;
		Action<object> setter;
		Member (target, name, out type, out setter);
		object v;
		int used = 0;
		if (!Value (type, args, ref used, out v) || used != args.Count) throw new Exception ("bad value for " + name);
		setter (v);
	}

	static void Get (List<string> t) {
		string name = t[3];
		object target = Target (t[1], t[2], ref name);
		Type type;
		Action<object> setter;
		// The answer repeats the dotted name as typed, e.g. "Ball.Transform.position = 0 0.2486359
		// 7.3".
		Console.WriteLine (t[1] + "." + t[2] + "." + t[3] + " = " + Show (Member (target, name, out type, out setter)));
	}

	// Reads a field or property (public or private), gives its type and a setter.
	static object Member (object target, string name, out Type type, out Action<object> setter) {
		for (Type ty = target.GetType (); ty != null; ty = ty.BaseType) {
			FieldInfo f = ty.GetField (name, All | BindingFlags.DeclaredOnly);
			if (f != null) {
				type = f.FieldType;
				setter = v => f.SetValue (f.IsStatic ? null : target, v);
				return f.GetValue (f.IsStatic ? null : target);
			}
			PropertyInfo p = ty.GetProperty (name, All | BindingFlags.DeclaredOnly);
			if (p != null && p.GetIndexParameters ().Length == 0) {
				type = p.PropertyType;
				// A static property is read and written with no instance.
				object on = p.GetMethod != null && p.GetMethod.IsStatic || p.SetMethod != null && p.SetMethod.IsStatic ? null : target;
				setter = v => p.SetValue (on, v);
				return p.CanRead ? p.GetValue (on) : null;
			}
		}
		throw new Exception ("no member " + name + " on " + (target.GetType ()).Name);
	}

	// Converts the words to the parameters; optional parameters may be left out.
	static bool Convert (ParameterInfo[] ps, List<string> args, out object[] values) {
		values = new object[ps.Length];
		int used = 0;
		for (int i = 0; i < ps.Length; i++) {
			if (used >= args.Count) {
				if (!ps[i].HasDefaultValue) return false;
				values[i] = ps[i].DefaultValue;
				continue;
			}
			if (!Value (ps[i].ParameterType, args, ref used, out values[i])) return false;
		}
		return used == args.Count;
	}

	// One value of the type from the words at used (a vector takes several).
	static bool Value (Type type, List<string> args, ref int used, out object v) {
		v = null;
		if (used >= args.Count) return false;
		string s = args[used];
		float f;
		if (type == typeof(Vector3) || type == typeof(Vector2) || type == typeof(Color)) {
			// Vector2 takes 2 words, Vector3 takes 3 and Color takes 4, so alpha must be given.
			int n = type == typeof(Vector2) ? 2 : type == typeof(Vector3) ? 3 : 4;
			if (used + n > args.Count) return false;
			float[] c = new float[n];
			for (int i = 0; i < n; i++) if (!float.TryParse (args[used + i], NumberStyles.Float, Inv, out c[i])) return false;
			used += n;
			if (n == 2) v = new Vector2 (c[0], c[1]);
			else if (n == 3) v = new Vector3 (c[0], c[1], c[2]);
			else v = new Color (c[0], c[1], c[2], c[3]);
			return true;
		}
		used++;
		// The word itself is the value, so here "null" is the text "null".
		if (type == typeof(string) || type == typeof(object)) { v = s; return true; }
		if (type == typeof(bool)) {
			bool b;
			if (!bool.TryParse (s, out b)) return false;
			v = b;
			return true;
		}
		if (type.IsEnum) {
			try { v = Enum.Parse (type, s, true); return true; } catch { return false; }
		}
		if (type == typeof(int)) {
			int i;
			if (!int.TryParse (s, NumberStyles.Integer, Inv, out i)) return false;
			v = i;
			return true;
		}
		if (type == typeof(float) || type == typeof(double)) {
			if (!float.TryParse (s, NumberStyles.Float, Inv, out f)) return false;
			// A double is read as a float and then widened.
			v = type == typeof(float) ? (object)f : (double)f;
			return true;
		}
		// For other reference types the word null gives a null value (v is still null).
		if (s == "null" && !type.IsValueType) return true;
		if (type == typeof(GameObject)) {
			v = Scenes.Find (s);
			return v != null;
		}
		// The word names a scene object; the value is that object's component of the parameter's
		// type, and the word fails if there is none.
		if (typeof(Component).IsAssignableFrom (type)) {
			GameObject go = Scenes.Find (s);
			if (go == null) return false;
			Component c = go.GetComponent (type);
			v = c;
			return c != null;
		}
		return false;
	}

	// Answers as text: numbers invariant, bool lower case, vectors as their numbers, objects by name.
	public static string Show (object v) {
		if (v == null) return "null";
		// The comparison uses UnityEngine.Object's own equality, so an object that has been
		// destroyed prints as "null" instead of its name.
		if (v is UnityEngine.Object) return ((UnityEngine.Object)v) == null ? "null" : ((UnityEngine.Object)v).name;
		if (v is bool) return (bool)v ? "true" : "false";
		if (v is float) return ((float)v).ToString (Inv);
		if (v is double) return ((double)v).ToString (Inv);
		if (v is Vector3) { Vector3 a = (Vector3)v; return Show (a.x) + " " + Show (a.y) + " " + Show (a.z); }
		if (v is Vector2) { Vector2 a = (Vector2)v; return Show (a.x) + " " + Show (a.y); }
		if (v is Color) { Color a = (Color)v; return Show (a.r) + " " + Show (a.g) + " " + Show (a.b) + " " + Show (a.a); }
		// Newlines are escaped so each answer stays on one output line.
		if (v is string) return ((string)v).Replace ("\n", "\\n");
		// Strings were handled above. Any other sequence prints as [a, b] with each item shown by
		// this same method.
		if (v is IEnumerable) {
			List<string> items = new List<string> ();
			foreach (object o in (IEnumerable)v) items.Add (Show (o));
			return "[" + string.Join (", ", items) + "]";
		}
		string text = System.Convert.ToString (v, Inv);
		// Convert.ToString falls back to ToString, and object's default ToString gives the type's
		// full name. If that is what comes back, the value has no text of its own and its fields
		// are listed instead, e.g. {x=1 y=2}.
		if (text != v.GetType ().ToString ()) return text;
		// a plain data object: its fields, one level deep
		List<string> fields = new List<string> ();
		foreach (FieldInfo f in v.GetType ().GetFields (BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)) {
			object fv = f.GetValue (v);
			// A field holding another such plain object shows only its type name, which keeps the
			// answer one level deep.
			fields.Add (f.Name + "=" + (fv != null && !(fv is UnityEngine.Object) && System.Convert.ToString (fv, Inv) == fv.GetType ().ToString () ? fv.GetType ().Name : Show (fv)));
		}
		return "{" + string.Join (" ", fields) + "}";
	}
}

// The phones (stubs/EasyWiFi client side): P is the player number from 1 (or its name, Player1).
static class Wifi {
	/// <summary>
	/// Words: wifi ACTION PLAYER .... A number counts from 1 and has one subtracted; a word
	/// starting with Player is parsed as the PLAYER_NUMBER enum.
	/// </summary>
	public static void Run (List<string> t) {
		int p = t[2].StartsWith ("Player") ? (int)Enum.Parse (typeof(EasyWiFi.Core.EasyWiFiConstants.PLAYER_NUMBER), t[2]) : int.Parse (t[2]) - 1;
		switch (t[1]) {
		case "connect": EasyWiFi.Core.Phones.Connect (p); break;
		case "disconnect": EasyWiFi.Core.Phones.Disconnect (p); break;
		// The button is down only for "1" or "true", exactly as written; any other word releases
		// it.
		case "button": EasyWiFi.Core.Phones.SetButton (p, t[3], t[4] == "1" || t[4] == "true"); break;
		case "joystick": EasyWiFi.Core.Phones.SetJoystick (p, float.Parse (t[3], CultureInfo.InvariantCulture), float.Parse (t[4], CultureInfo.InvariantCulture)); break;
		case "get": Console.WriteLine (Commands.Show (EasyWiFi.Core.Phones.GetBackchannel (p, t[3]))); break;
		default: Console.WriteLine ("error: unknown wifi command " + t[1]); break;
		}
	}
}
