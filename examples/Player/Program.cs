/*
 * Runs the game as a console program. The arguments choose the save folder, the platform and the
 * first scene. Main loads that scene and runs one frame before it reads any input. Each typed line
 * is then echoed and handed to Run, which turns it into a click, GUI press, drag, key press, wait
 * or report through the engine's helpers. IsActive and TextOf decide which objects and texts Show
 * reports. Reading stops at the end of input, and Main returns 0.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

// The example host: plays Unity's part of loading a scene, running frames and reading typed commands.
public static class Program
{
	public static int Main(string[] pArgs)
	{
		// Any argument that is not an option is taken as the scene index, and a later one replaces
		// an earlier one.
		int scene = 0;
		for (int i = 0; i < pArgs.Length; i++)
		{
			if (pArgs[i] == "--data")
			{
				// The ++i consumes the option's value, so the loop does not read it again as a
				// scene number.
				Application.persistentDataPath = pArgs[++i];
			}
			else if (pArgs[i] == "--platform")
			{
				// Enum.Parse needs the exact member name, such as Android or IPhonePlayer, because
				// this overload is case sensitive.
				Application.platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), pArgs[++i]);
			}
			else
			{
				scene = int.Parse(pArgs[i]);
			}
		}
		// Creates the folder before the scene loads, so files written under persistentDataPath
		// have somewhere to go.
		Directory.CreateDirectory(Application.persistentDataPath);

		// The scene table must be set before LoadScene, and one frame runs before any command is
		// read.
		Engine.SceneTable = Scenes.Build;
		Engine.LoadScene(scene);
		Engine.Frame();

		string line;
		while ((line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0)
			{
				continue;
			}
			// Echoing each command keeps the output readable as a transcript when input is piped
			// in.
			Console.WriteLine("> " + line);
			Run(line);
		}
		return 0;
	}

	static void Run(string pLine)
	{
		// Splits into at most two parts, so labels with spaces stay whole. For example, "gui Play
		// Now" gives the command "gui" and the argument "Play Now".
		string[] words = pLine.Split(' ', 2);
		string arg = words.Length > 1 ? words[1].Trim() : string.Empty;
		switch (words[0])
		{
			case "click":
				GameObject target = Engine.Find(arg);
				if (target == null)
				{
					Console.WriteLine("no active object " + arg);
					return;
				}
				Engine.Touch(target);
				break;
			case "gui":
				if (!Engine.PressGui(arg))
				{
					Console.WriteLine("no button " + arg);
				}
				break;
			case "drag":
				// Expects two names separated by single spaces. With only one name, "to" stays
				// null and the message quotes the whole argument.
				string[] names = arg.Split(' ');
				GameObject from = Engine.Find(names[0]);
				GameObject to = names.Length > 1 ? Engine.Find(names[1]) : null;
				if (from == null || to == null)
				{
					Console.WriteLine("no active object " + (from == null ? names[0] : arg));
					return;
				}
				Engine.Drag(from, to);
				break;
			case "key":
				if (!Enum.TryParse(arg, out KeyCode key))
				{
					Console.WriteLine("no key " + arg);
					return;
				}
				Engine.PressKey(key);
				break;
			case "wait":
				// Invariant culture means "0.5" always parses as half a second, whatever the
				// machine's locale.
				if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
				{
					Console.WriteLine("no number " + arg);
					return;
				}
				Engine.Wait(seconds);
				break;
			case "show":
				Console.Write(arg.Length == 0 ? Show() : Show(arg));
				break;
			default:
				Console.WriteLine("commands: click NAME, gui LABEL, drag NAME TO, key KEY, wait SECONDS, show [NAME]");
				break;
		}
	}

	/// <summary>
	/// An object counts as active only if it and every ancestor up to the root have activeSelf set.
	/// </summary>
	public static bool IsActive(GameObject pObject)
	{
		for (Transform t = pObject.transform; t != null; t = t.parent)
		{
			if (!t.gameObject.activeSelf)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Returns a Fake3DTextmesh's text first, otherwise a TextMesh's text, otherwise null. A
	/// TextMesh whose parent holds a Fake3DTextmesh gives null, so Show reports that text once,
	/// under the parent.
	/// </summary>
	public static string TextOf(GameObject pObject)
	{
		Fake3DTextmesh fake = pObject.GetComponent<Fake3DTextmesh>();
		if (fake != null)
		{
			return fake.Text;
		}
		TextMesh mesh = pObject.GetComponent<TextMesh>();
		Transform parent = pObject.transform.parent;
		if (mesh == null || (parent != null && parent.GetComponent<Fake3DTextmesh>() != null))
		{
			return null;
		}
		return mesh.text;
	}

	// What a player would see: the level, the texts shown and where each container is.
	public static string Show()
	{
		// Lists the texts first and the containers after them, each in Engine.AllObjects order.
		// Inactive objects and empty texts are skipped.
		StringBuilder text = new StringBuilder("level " + Application.loadedLevel + "\n");
		StringBuilder containers = new StringBuilder();
		foreach (GameObject obj in Engine.AllObjects)
		{
			if (!IsActive(obj))
			{
				continue;
			}
			string shown = TextOf(obj);
			if (!string.IsNullOrEmpty(shown))
			{
				text.Append("  " + obj.name + ": " + shown.Replace("\n", " / ") + "\n");
			}
			if (obj.name.EndsWith("Container"))
			{
				containers.Append("  " + obj.name + " " + obj.transform.localPosition + "\n");
			}
		}
		return text.ToString() + containers.ToString();
	}

	public static string Show(string pName)
	{
		// Tries Engine.Find first, then falls back to the first object in Engine.AllObjects with
		// exactly that name, so inactive objects can be shown too.
		GameObject obj = Engine.Find(pName) ?? Engine.AllObjects.Find(o => o.name == pName);
		if (obj == null)
		{
			return "no object " + pName + "\n";
		}
		StringBuilder text = new StringBuilder(pName + ": active " + obj.activeSelf + ", position " + obj.transform.position
			+ ", rotation " + obj.transform.rotation.eulerAngles + ", scale " + obj.transform.localScale + "\n");
		if (TextOf(obj) != null)
		{
			text.Append("  text: " + TextOf(obj).Replace("\n", " / ") + "\n");
		}
		if (obj.renderer != null && obj.renderer.sharedMaterial != null)
		{
			Material material = obj.renderer.sharedMaterial;
			text.Append("  colour " + material.color + ", texture " + (material.mainTexture != null ? material.mainTexture.name : "none") + "\n");
		}
		// Finds children by scanning every object for this transform as its parent, so only direct
		// children are listed.
		foreach (GameObject child in Engine.AllObjects)
		{
			if (child.transform.parent == obj.transform)
			{
				text.Append("  child " + child.name + "\n");
			}
		}
		return text.ToString();
	}
}
