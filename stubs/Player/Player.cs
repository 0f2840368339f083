// Stand-in for the Unity player: starts the game's server stand-in on a data folder, points the game at it, builds
// each scene from its lines in scenes.txt (a root object a line, holding its scripts; a prefab's line gives its
// placeholder its scripts), runs the frames, plays
// the typed commands (click, tap, send, text, slide, wait, load, show, quit) and prints the screen after each.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

namespace Stubs
{
	public sealed class Player : IDisposable
	{
		/// <summary>Game time that one command may run while something waits.</summary>
		public const float IdleSeconds = 30f;

		/// <summary>Game time that passes after each command, besides the waiting: fades and other Update-driven moves finish.</summary>
		public const float SettleSeconds = 1f;

		readonly Dictionary<int, List<string[]>> scenes = new Dictionary<int, List<string[]>>();

		/// <summary>The prefabs that hold scripts (a line "Resources/path[>child...] Script... [Field=N]" in scenes.txt): their placeholders get them;
		/// Field=N (on a scene line too) fills the script's array field with N child slots (Field0...), as the prefab's saved list would
		/// (a field that is no array gets the number itself, as a saved value);
		/// Field=Child[:Script...] points the field at the prefab's child of that name (A/B: a deeper one; "..": the parent; ".": the object itself; @Path: the prefab at that Resources path; /Path: the scene's object there), holding those scripts;
		/// /Path,/Path... fills an array field with those scene objects, Child,Child... with those children; a text or enum field takes the word itself (Field=Text, Field=EnumMember);
		/// Field=X,Y,Z sets a vector field or property (the script Transform: the object's own, localPosition=X,Y,Z; BoxCollider size=X,Y,Z).</summary>
		readonly List<string[]> prefabs = new List<string[]>();

		/// <summary>The server stand-in that the game talks to.</summary>
		public GameServer Server { get; private set; }

		/// <summary>The repository's root: the folder holding scenes.txt.</summary>
		public static string Root
		{
			get
			{
				foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory, Source() })
					for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
						if (File.Exists(Path.Combine(d.FullName, "scenes.txt"))) return d.FullName;
				throw new FileNotFoundException("scenes.txt not found above " + Directory.GetCurrentDirectory());
			}
		}

		static string Source([System.Runtime.CompilerServices.CallerFilePath] string path = null)
		{
			return Path.GetDirectoryName(path);
		}

		/// <summary>A new world on the device folder (default ROOT/.device), the game pointed at a server stand-in on dataDir.</summary>
		public Player(string dataDir, string deviceDir = null)
		{
			string root = Root;
			var names = new List<string>();
			foreach (string raw in File.ReadAllLines(Path.Combine(root, "scenes.txt")))
			{
				string line = raw.Split('#')[0].Trim();
				if (line.Length == 0) continue;
				string[] parts = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
				int index;
				if (!int.TryParse(parts[0], out index))
				{
					prefabs.Add(parts);
					continue;
				}
				if (!scenes.ContainsKey(index)) scenes[index] = new List<string[]>();
				scenes[index].Add(parts.Skip(1).ToArray());
				while (names.Count <= index) names.Add("");
				if (scenes[index].Count == 1) names[index] = parts.Length > 1 ? parts[1].Substring(parts[1].LastIndexOf('/') + 1) : "";
			}
			Server = new GameServer(dataDir);
			ApiConfig.ServerUrl = Server.BaseUrl;
			Host.Reset(deviceDir ?? Path.Combine(root, ".device"));
			Host.SceneNames = names.ToArray();
			Host.BuildScene = Build;
		}

		void Build(int index)
		{
			foreach (string[] prefab in prefabs)
			{
				string[] at = prefab[0].Split('>');
				GameObject asset = (GameObject)Resources.Load(at[0]);
				foreach (string name in at.Skip(1)) asset = asset.transform.Find(name).gameObject;
				Scripts(asset, prefab.Skip(1), false);
			}
			List<string[]> lines;
			if (scenes.TryGetValue(index, out lines))
				foreach (string[] line in lines.Where(l => l.Length > 0))
				{
					int slash = line[0].LastIndexOf('/');
					GameObject go = new GameObject(line[0].Substring(slash + 1));
					if (slash > 0)
					{
						// placed in its parent as a scene holds it (its own local place, not the world's)
						go.transform.parent = GameObject.Find(line[0].Substring(0, slash)).transform;
						go.transform.localPosition = Vector3.zero;
						go.transform.localScale = Vector3.one;
					}
					Scripts(go, line.Skip(1), true);
				}
			foreach (Action set in later) set();
			later.Clear();
		}

		/// <summary>Field=/Path: set once the whole scene is built, to the scene's object at that path (left alone where the scene has none).</summary>
		static readonly List<Action> later = new List<Action>();

		static GameObject At(string path)
		{
			string[] names = path.Substring(1).Split('/');
			GameObject go = Host.Roots.FirstOrDefault(g => g.name == names[0]);
			for (int i = 1; go != null && i < names.Length; i++)
				go = go.transform.Cast<Transform>().Select(t => t.gameObject).FirstOrDefault(g => g.name == names[i]);
			return go;
		}

		/// <summary>The scripts of a line on its object; Field=N and Field=Child[:Script...] fill the last script's field, tag=T tags the object (prefab and scene lines alike).</summary>
		static void Scripts(GameObject owner, IEnumerable<string> words, bool scene)
		{
			Component c = null;
			foreach (string word in words)
			{
				int eq = word.IndexOf('=');
				if (word.StartsWith("tag="))
				{
					owner.tag = word.Substring(4);
					continue;
				}
				if (eq < 0)
				{
					Type type = Script(word);
					if (type == null) Console.Error.WriteLine("scenes.txt: " + owner.name + ": no script " + word);
					else c = type == typeof(Transform) ? owner.transform : scene ? owner.AddComponent(type) : owner.GetComponent(type);
					continue;
				}
				FieldInfo f = c.GetType().GetField(word.Substring(0, eq), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				PropertyInfo property = f == null ? c.GetType().GetProperty(word.Substring(0, eq)) : null;
				Vector3 vector;
				if ((f != null ? f.FieldType : property.PropertyType) == typeof(Vector3) && Vector(word.Substring(eq + 1), out vector))
				{
					if (f != null) f.SetValue(c, vector);
					else property.SetValue(c, vector);
					continue;
				}
				string[] child = word.Substring(eq + 1).Split(':');
				int count;
				if (child[0].StartsWith("/"))
				{
					Component owner2 = c;
					later.Add(() =>
					{
						GameObject[] found = child[0].Split(',').Select(At).Where(at => at != null).ToArray();
						if (f.FieldType.IsArray) f.SetValue(owner2, Objects(f.FieldType.GetElementType(), found));
						else if (found.Length > 0) f.SetValue(owner2, As(found[0], f.FieldType));
					});
					continue;
				}
				if (f.FieldType == typeof(string) || f.FieldType.IsEnum)
				{
					string text = word.Substring(eq + 1);
					f.SetValue(c, f.FieldType.IsEnum ? Enum.Parse(f.FieldType, text) : text);
					continue;
				}
				if (f.FieldType.IsArray && typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType.GetElementType()) && !int.TryParse(child[0], out count))
				{
					f.SetValue(c, Objects(f.FieldType.GetElementType(), child[0].Split(',').Select(name => Part(owner, name)).ToArray()));
					continue;
				}
				if (!int.TryParse(child[0], out count))
				{
					GameObject part = child[0].StartsWith("@") ? (GameObject)Resources.Load(child[0].Substring(1)) : Part(owner, child[0]);
					foreach (string script in child.Skip(1)) part.GetComponent(Script(script));
					f.SetValue(c, As(part, f.FieldType));
					continue;
				}
				if (!f.FieldType.IsArray)
				{
					f.SetValue(c, Convert.ChangeType(count, f.FieldType));
					continue;
				}
				Array have = (Array)f.GetValue(c);
				if (have != null && have.Length > 0) continue;
				f.SetValue(c, Objects(f.FieldType.GetElementType(), Enumerable.Range(0, count).Select(i => owner.transform.Find(f.Name + i).gameObject).ToArray()));
			}
		}

		/// <summary>The object itself for a GameObject field, else its component of the field's type.</summary>
		static object As(GameObject go, Type type)
		{
			return type == typeof(GameObject) ? go : (object)go.GetComponent(type);
		}

		/// <summary>An array field's value: the objects (or their components) in order.</summary>
		static Array Objects(Type element, GameObject[] objects)
		{
			Array all = Array.CreateInstance(element, objects.Length);
			for (int i = 0; i < objects.Length; i++) all.SetValue(As(objects[i], element), i);
			return all;
		}

		/// <summary>The object at that path from the owner: a child's (A, or A/B deeper), ".." the parent (../A a sibling), "." the owner itself.</summary>
		static GameObject Part(GameObject owner, string path)
		{
			Transform at = owner.transform;
			for (; path == "." || path == ".." || path.StartsWith("../"); path = path.Length > 2 ? path.Substring(3) : "")
				if (path.StartsWith("..")) at = at.parent;
			return (path.Length == 0 ? at : at.Find(path)).gameObject;
		}

		/// <summary>X,Y,Z: three numbers.</summary>
		static bool Vector(string text, out Vector3 vector)
		{
			float[] xyz = new float[3];
			string[] parts = text.Split(',');
			bool all = parts.Length == 3;
			for (int i = 0; all && i < 3; i++)
				all = float.TryParse(parts[i], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out xyz[i]);
			vector = new Vector3(xyz[0], xyz[1], xyz[2]);
			return all;
		}

		/// <summary>A game script by its name (or full name), or an engine's or NGUI's component (Transform, BoxCollider, UISlider).</summary>
		static Type Script(string name)
		{
			Assembly game = typeof(ApiConfig).Assembly;
			Type type = game.GetType(name) ?? typeof(GameObject).Assembly.GetType(name) ?? typeof(GameObject).Assembly.GetType("UnityEngine." + name);
			if (type == null)
			{
				Type[] all;
				try { all = game.GetTypes(); }
				catch (ReflectionTypeLoadException e) { all = e.Types.Where(t => t != null).ToArray(); }
				type = all.FirstOrDefault(t => t.Name == name);
			}
			return type != null && typeof(Component).IsAssignableFrom(type) ? type : null;
		}

		/// <summary>Plays one command line and returns the screen after it (null for quit).</summary>
		public string Run(string command)
		{
			string rest = command.Trim();
			string verb = Next(ref rest);
			switch (verb)
			{
				case "click":
				case "tap":
					GameObject target = GameObject.Find(Last(rest));
					if (target == null)
					{
						Console.Error.WriteLine(verb + ": " + Last(rest) + " is not active");
						break;
					}
					UIButton button = target.GetComponents<UIButton>().FirstOrDefault();
					if ((button != null && !button.isEnabled) || !target.GetComponents<Collider>().All(c => c.enabled)) break;
					if (verb == "tap")
					{
						target.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
						target.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
					}
					target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
					break;
				case "send":
					string path = Next(ref rest), method = Next(ref rest), arg = Last(rest);
					int number;
					float real;
					bool truth;
					object value = arg.Length == 0 ? null : int.TryParse(arg, out number) ? (object)number
						: float.TryParse(arg, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out real) ? (object)real
						: bool.TryParse(arg, out truth) ? (object)truth : arg;
					if (arg.StartsWith("@")) value = GameObject.Find(arg.Substring(1));
					GameObject.Find(path).SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
					break;
				case "text":
					string at = Next(ref rest);
					GameObject.Find(at).GetComponent<UIInput>().text = Last(rest);
					break;
				case "slide":
					string slider = Next(ref rest);
					GameObject.Find(slider).GetComponent<UISlider>().sliderValue = float.Parse(Last(rest), System.Globalization.CultureInfo.InvariantCulture);
					break;
				case "wait":
					Wait(float.Parse(Last(rest), System.Globalization.CultureInfo.InvariantCulture));
					break;
				case "load":
					Host.LoadScene(int.Parse(Last(rest)));
					break;
				case "show":
				case "":
					break;
				case "quit":
					return null;
				default:
					Console.Error.WriteLine("unknown command: " + verb + " (click, tap, send, text, slide, wait, load, show, quit)");
					break;
			}
			Host.RunUntilIdle(IdleSeconds);
			Wait(SettleSeconds);
			Host.RunUntilIdle(IdleSeconds);
			return Screen();
		}

		static void Wait(float seconds)
		{
			for (float t = 0; t < seconds; t += Host.FrameTime) Host.Frame();
		}

		static string Next(ref string rest)
		{
			rest = rest.TrimStart();
			int end;
			string word;
			if (rest.StartsWith("\""))
			{
				end = rest.IndexOf('"', 1);
				if (end < 0) end = rest.Length;
				word = rest.Substring(1, Math.Max(end - 1, 0));
				end = Math.Min(end + 1, rest.Length);
			}
			else
			{
				end = rest.IndexOfAny(new[] { ' ', '\t' });
				if (end < 0) end = rest.Length;
				word = rest.Substring(0, end);
			}
			rest = rest.Substring(end);
			return word;
		}

		static string Last(string rest)
		{
			rest = rest.Trim();
			return rest.Length > 1 && rest.StartsWith("\"") && rest.EndsWith("\"") ? rest.Substring(1, rest.Length - 2) : rest;
		}

		/// <summary>The screen: the scene, then every active object with a label, sprite, texture or button, by path.</summary>
		public string Screen()
		{
			var s = new StringBuilder();
			s.Append("scene ").Append(Application.loadedLevel).Append(' ').Append(Application.loadedLevelName).Append('\n');
			foreach (GameObject go in Host.Roots) Print(go, go.name, s);
			return s.ToString();
		}

		static void Print(GameObject go, string path, StringBuilder s)
		{
			if (!go.activeInHierarchy) return;
			string line = "";
			foreach (UILabel label in go.GetComponents<UILabel>()) line += " label \"" + (label.text ?? "").Replace("\n", "\\n") + "\"";
			foreach (UISprite sprite in go.GetComponents<UISprite>()) line += " sprite " + sprite.spriteName;
			if (go.GetComponents<UITexture>().Length > 0) line += " texture";
			foreach (UIButton button in go.GetComponents<UIButton>()) line += button.isEnabled ? " button" : " button (disabled)";
			if (line.Length > 0) s.Append(path).Append(':').Append(line).Append('\n');
			foreach (Transform child in go.transform) Print(child.gameObject, path + "/" + child.name, s);
		}

		public void Dispose()
		{
			Server.Dispose();
		}

		/// <summary>dotnet run --project stubs/Player -- --data DIR [--device DIR] [--scene N]</summary>
		public static int Main(string[] args)
		{
			string data = null, device = null;
			int scene = 1;
			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				if (args[i] == "--data") data = args[i + 1];
				else if (args[i] == "--device") device = args[i + 1];
				else if (args[i] == "--scene") scene = int.Parse(args[i + 1]);
			}
			if (data == null)
			{
				Console.Error.WriteLine("usage: dotnet run --project stubs/Player -- --data DIR [--device DIR] [--scene N]");
				return 2;
			}
			using (var player = new Player(data, device))
			{
				string screen = player.Run("load " + scene);
				while (screen != null)
				{
					Console.Write(screen);
					Console.Out.Flush();
					string line = Console.ReadLine();
					if (line == null) break;
					screen = player.Run(line);
				}
			}
			return 0;
		}
	}
}
