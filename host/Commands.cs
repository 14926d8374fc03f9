/*
 * Runs one typed command at a time against the host's scene. Each line is split into a command
 * word, a target and the rest as an argument, then sent to a UI field setter, a reflected method
 * call, a key press, a canvas resize, a frame run or a text dump. Targets name a component
 * registered in Scene.comps, followed after the last dot by a member name. Errors are printed
 * instead of thrown, and most commands then let the game loop run afterCommand seconds so their
 * effects appear before the next line.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace GameHost
{
	// The player's typed input: tap, type, select, toggle, slide, key, screen, wait, show, quit (one command a line)
	public class Commands
	{
		readonly TextWriter outp;
		public float afterCommand = 0.5f;	// seconds of frames run after each command

		public Commands(TextWriter outp)
		{
			this.outp = outp;
		}

		// runs one command line; false on quit
		public bool Run(string line)
		{
			// A split count of 3 keeps the rest of the line whole, so "type Form.name John Smith"
			// gives the argument "John Smith".
			string[] w = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
			string cmd = w[0], target = w.Length > 1 ? w[1] : null, arg = w.Length > 2 ? w[2] : null;
			SynchronizationContext before = SynchronizationContext.Current;
			// Continuations posted while the command runs are queued on the game's main-thread
			// context, and the finally block restores the previous context.
			SynchronizationContext.SetSynchronizationContext(Loop.MainThread);	// the command runs on the game's main thread, as in Unity
			try
			{
				switch (cmd)
				{
					case "tap": Tap(target, arg); break;
					case "type": Field<InputField>(target).text = arg ?? ""; break;
					case "select": Field<Dropdown>(target).value = int.Parse(arg); break;
					case "toggle": Field<Toggle>(target).isOn = arg == "on"; break;
					case "slide": Field<Slider>(target).value = Num(arg); break;
					case "key": Keys.Press((KeyCode)Enum.Parse(typeof(KeyCode), target)); break;
					case "screen": Screen(new Vector2(Num(target), Num(arg))); break;
					// wait returns directly, so afterCommand is not added on top of the requested
					// seconds.
					case "wait": Loop.Run(Num(target)); return !Loop.quit;
					case "show": Show(target); return true;
					case "quit": return false;
					default: outp.WriteLine("unknown command: " + cmd); return true;
				}
			}
			catch (Exception e)
			{
				// Reflection wraps a method's own exception in TargetInvocationException, and
				// unwrapping it prints the game's real exception type and message.
				Exception ie = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
				outp.WriteLine("error: " + ie.GetType().Name + ": " + ie.Message);
			}
			finally { SynchronizationContext.SetSynchronizationContext(before); }
			// Coroutines, listeners and animations started by the command get frames to advance
			// before the next command or show.
			Loop.Run(afterCommand);
			return !Loop.quit;
		}

		static float Num(string s)
		{
			// The invariant culture makes "0.5" parse the same on every machine locale.
			return float.Parse(s, CultureInfo.InvariantCulture);
		}

		// the device turns: as Unity does, the screen's canvases (the cockpit's and the tutorial's) take the screen's size
		static void Screen(Vector2 size)
		{
			Scene.Get<cpitCtrlr>().GetComponent<RectTransform>().sizeDelta = size;
			Scene.Get<scCtrlr>().GetComponent<RectTransform>().sizeDelta = size;
		}

		// what a wired button does: the scene component's public method, with at most one argument
		void Tap(string target, string arg)
		{
			int p = target.LastIndexOf('.');
			MonoBehaviour c = Comp(target.Substring(0, p));
			string mname = target.Substring(p + 1);
			// The candidates are instance methods that are public or marked ContextMenu, take zero
			// or one parameter and are not accessors. A method whose arity matches the presence of
			// an argument sorts first: "tap X.Set 3" picks Set(int) over Set().
			MethodInfo m = c.GetType().GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
				.Where(x => x.Name == mname && !x.IsSpecialName && x.GetParameters().Length <= 1
					&& (x.IsPublic || x.GetCustomAttributes(typeof(ContextMenuAttribute), true).Length > 0))
				.OrderBy(x => (x.GetParameters().Length == 1) == (arg != null) ? 0 : 1).FirstOrDefault();
			if (m == null)
				throw new ArgumentException("no method " + target);
			ParameterInfo[] ps = m.GetParameters();
			object[] args = ps.Length == 0 ? new object[0] : new[] { Convert(arg, ps[0]) };
			object r = m.Invoke(c, args);
			// A returned IEnumerator is a coroutine, so it is started on the component as a Unity
			// button would.
			if (r is IEnumerator)
				c.StartCoroutine((IEnumerator)r);
		}

		static object Convert(string arg, ParameterInfo p)
		{
			Type t = p.ParameterType;
			if (arg == null)
				return p.HasDefaultValue ? p.DefaultValue : (t.IsValueType ? Activator.CreateInstance(t) : null);
			if (t == typeof(int)) return int.Parse(arg);
			if (t == typeof(float)) return Num(arg);
			// Only "true", "1" and "on" give true, and every other text gives false.
			if (t == typeof(bool)) return arg == "true" || arg == "1" || arg == "on";
			return arg;
		}

		static MonoBehaviour Comp(string name)
		{
			MonoBehaviour c;
			if (!Scene.comps.TryGetValue(name, out c))
				throw new ArgumentException("no component " + name);
			return c;
		}

		static T Field<T>(string target) where T : class
		{
			int p = target.LastIndexOf('.');
			MonoBehaviour c = Comp(target.Substring(0, p));
			FieldInfo f = c.GetType().GetField(target.Substring(p + 1), BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
			// A missing field and a field of another type end in the same error.
			T v = f == null ? null : f.GetValue(c) as T;
			if (v == null)
				throw new ArgumentException("no " + typeof(T).Name + " " + target);
			return v;
		}

		// the active panel and every visible non-empty Text, or one component's texts and public values
		public void Show(string comp)
		{
			naveCtrlr nc = naveCtrlr.instance;
			if (comp == null)
			{
				// The bounds check keeps an unset or stale panel index from reading past
				// cpc.panels.
				if (nc != null && nc.panelActivo >= 0 && nc.panelActivo < nc.cpc.panels.Length)
					outp.WriteLine("panel " + nc.panelActivo + " " + ((MainPanel)nc.panelActivo) + " " + nc.cpc.panels[nc.panelActivo].name);
				// Newlines become " | " so each Text prints on one output line.
				if (Scene.root != null)
					foreach (Text t in Scene.root.GetComponentsInChildren<Text>())
						if (!string.IsNullOrEmpty(t.text))
							outp.WriteLine("  " + t.gameObject.name + ": " + t.text.Replace("\n", " | "));
				return;
			}
			MonoBehaviour c = Comp(comp);
			outp.WriteLine(comp + (c.gameObject.activeInHierarchy ? " (active)" : " (inactive)"));
			// Public fields are sorted by name for stable output, and only texts, primitives,
			// enums and strings are printed.
			foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance).OrderBy(x => x.Name))
			{
				object v = f.GetValue(c);
				if (v is Text)
				{
					if (!string.IsNullOrEmpty(((Text)v).text))
						outp.WriteLine("  " + f.Name + ": " + ((Text)v).text.Replace("\n", " | "));
				}
				else if (v is Text[])
				{
					Text[] ts = (Text[])v;
					for (int i = 0; i < ts.Length; i++)
						if (ts[i] != null && !string.IsNullOrEmpty(ts[i].text))
							outp.WriteLine("  " + f.Name + "[" + i + "]: " + ts[i].text.Replace("\n", " | "));
				}
				else if (v != null && (f.FieldType.IsPrimitive || f.FieldType.IsEnum || v is string))
					outp.WriteLine("  " + f.Name + " = " + v);
			}
		}
	}
}
