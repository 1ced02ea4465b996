// Plain stand-in of the Unity engine: assets (AudioClip, Texture, Material, Mesh, TextAsset), Resources and WWW.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
	}

	public sealed class Texture : Object
	{
	}

	public sealed class Material : Object
	{
		internal Dictionary<string, Color> _Colors = new Dictionary<string, Color>();

		public Texture mainTexture { get; set; }
		public int renderQueue { get; set; } = 2000;
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

		public void SetColor(string pPropertyName, Color pColor)
		{
			_Colors[pPropertyName] = pColor;
		}

		public Color GetColor(string pPropertyName)
		{
			Color color;
			return _Colors.TryGetValue(pPropertyName, out color) ? color : Color.white;
		}

		internal Material Copy()
		{
			Material copy = (Material)MemberwiseClone();
			copy._Colors = new Dictionary<string, Color>(_Colors);
			copy._Name = _Name + " (Instance)";
			return copy;
		}
	}

	public sealed class Mesh : Object
	{
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public int[] triangles { get; set; } = new int[0];
		public Color[] colors { get; set; } = new Color[0];
		public Vector2[] uv { get; set; } = new Vector2[0];

		/// <summary>
		/// Does nothing in this stub, while Unity computes the normals from the vertices and
		/// triangles.
		/// </summary>
		public void RecalculateNormals()
		{
		}

		internal static Mesh Cube()
		{
			Mesh cube = new Mesh();
			cube._Name = "Cube";
			cube.vertices = new Vector3[8];
			for (int i = 0; i < 8; ++i)
				cube.vertices[i] = new Vector3((i & 1) - 0.5f, ((i >> 1) & 1) - 0.5f, ((i >> 2) & 1) - 0.5f);
			return cube;
		}

		internal static Bounds LocalBounds(MeshFilter pFilter)
		{
			Mesh mesh = pFilter == null ? null : pFilter.mesh;
			if (mesh == null || mesh.vertices == null || mesh.vertices.Length == 0)
				return new Bounds(Vector3.zero, Vector3.one);
			Bounds bounds = new Bounds(mesh.vertices[0], Vector3.zero);
			foreach (Vector3 v in mesh.vertices)
				bounds.Encapsulate(v);
			return bounds;
		}
	}

	public sealed class TextAsset : Object
	{
		internal string _Text;
		internal byte[] _Bytes;

		public string text { get { return _Text; } }
		public byte[] bytes { get { return _Bytes; } }
	}

	public static class Resources
	{
		static Dictionary<string, List<string>> ms_Index;
		static Dictionary<string, Object> ms_Cache = new Dictionary<string, Object>();

		public static Object Load(string pPath)
		{
			return Load(pPath, typeof(Object));
		}

		public static Object Load(string pPath, Type pSystemTypeInstance)
		{
			List<string> files;
			if (!Index().TryGetValue(pPath, out files))
				return null;
			foreach (string file in files)
			{
				Object asset = LoadFile(file);
				if (asset is GameObject && typeof(Component).IsAssignableFrom(pSystemTypeInstance))
				{
					Component[] components = ((GameObject)asset).GetComponents(pSystemTypeInstance);
					asset = components.Length > 0 ? components[0] : null;
				}
				if (pSystemTypeInstance.IsInstanceOfType(asset))
					return asset;
			}
			return null;
		}

		public static Object[] LoadAll(string pPath)
		{
			List<Object> assets = new List<Object>();
			foreach (KeyValuePair<string, List<string>> entry in Index())
			{
				if (pPath.Length == 0 || entry.Key == pPath || entry.Key.StartsWith(pPath.TrimEnd('/') + "/", StringComparison.OrdinalIgnoreCase))
				{
					foreach (string file in entry.Value)
						assets.Add(LoadFile(file));
				}
			}
			return assets.ToArray();
		}

		static Dictionary<string, List<string>> Index()
		{
			if (ms_Index != null)
				return ms_Index;
			ms_Index = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
			string root = Path.Combine(AppContext.BaseDirectory, "Resources");
			if (!Directory.Exists(root))
				return ms_Index;
			foreach (string file in Directory.GetFiles(root, "*", SearchOption.AllDirectories))
			{
				string relative = Path.GetRelativePath(root, file).Replace('\\', '/');
				string key = relative.Substring(0, relative.Length - Path.GetExtension(relative).Length);
				if (!ms_Index.ContainsKey(key))
					ms_Index[key] = new List<string>();
				ms_Index[key].Add(file);
			}
			return ms_Index;
		}

		static Object LoadFile(string pFile)
		{
			Object asset;
			if (ms_Cache.TryGetValue(pFile, out asset))
				return asset;
			switch (Path.GetExtension(pFile).ToLowerInvariant())
			{
				case ".prefab":
					bool building = Engine.ms_Building;
					Engine.ms_Building = false;
					GameObject prefab = Engine.Blank(Path.GetFileNameWithoutExtension(pFile));
					Engine.ms_Objects.Remove(prefab);
					// Each non-empty line names one component to add, unlike Unity's serialized
					// prefab files.
					foreach (string line in File.ReadAllLines(pFile))
					{
						if (line.Trim().Length > 0)
							prefab.AddComponent(line.Trim());
					}
					Engine.ms_Building = building;
					asset = prefab;
					break;
				// Sound, image and material files give blank assets whose contents are never read,
				// unlike Unity, which loads them.
				case ".wav":
				case ".ogg":
				case ".mp3":
					asset = new AudioClip();
					break;
				case ".png":
				case ".jpg":
					asset = new Texture();
					break;
				case ".mat":
					asset = new Material();
					break;
				default:
					TextAsset text = new TextAsset();
					text._Text = File.ReadAllText(pFile);
					text._Bytes = File.ReadAllBytes(pFile);
					asset = text;
					break;
			}
			asset._Name = Path.GetFileNameWithoutExtension(pFile);
			ms_Cache[pFile] = asset;
			return asset;
		}
	}

	public sealed class WWW
	{
		public string error { get; private set; }
		public byte[] bytes { get; private set; }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
		public bool isDone { get { return true; } }

		public WWW(string pUrl)
		{
			bytes = new byte[0];
			string path = pUrl.StartsWith("file://") ? pUrl.Substring(7) : null;
			if (path != null && File.Exists(path))
				bytes = File.ReadAllBytes(path);
			else
				error = "cannot reach " + pUrl;
		}

		/// <summary>
		/// The form is ignored and no POST is made, unlike Unity.
		/// </summary>
		public WWW(string pUrl, WWWForm pForm) : this(pUrl)
		{
		}
	}

	public sealed class WWWForm
	{
		internal Dictionary<string, byte[]> _Data = new Dictionary<string, byte[]>();

		public void AddBinaryData(string pFieldName, byte[] pContents, string pFileName, string pMimeType)
		{
			_Data[pFieldName] = pContents;
		}
	}
}
