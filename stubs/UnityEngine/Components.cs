// Plain stand-in of the Unity engine: the built-in components (colliders and physics, camera, renderers, text, particles, audio).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		/// <summary>
		/// Every collider is hit-tested as its mesh's bounding box, unlike Unity, which uses the
		/// collider's own shape.
		/// </summary>
		internal bool Hit(Ray pRay, out float pDistance)
		{
			pDistance = 0f;
			Transform t = transform;
			Vector3 scale = t._LossyScale;
			if (scale.x == 0f || scale.y == 0f || scale.z == 0f)
				return false;
			Vector3 origin = t.InverseTransformPoint(pRay.origin);
			Vector3 direction = t.InverseTransformPoint(pRay.origin + pRay.direction) - origin;
			Bounds box = Mesh.LocalBounds(GetComponent<MeshFilter>());
			float[] o = { origin.x, origin.y, origin.z };
			float[] d = { direction.x, direction.y, direction.z };
			float[] min = { box.min.x, box.min.y, box.min.z };
			float[] max = { box.max.x, box.max.y, box.max.z };
			float near = float.NegativeInfinity;
			float far = float.PositiveInfinity;
			for (int i = 0; i < 3; ++i)
			{
				if (Math.Abs(d[i]) < 1e-9f)
				{
					if (o[i] < min[i] || o[i] > max[i])
						return false;
					continue;
				}
				float t1 = (min[i] - o[i]) / d[i];
				float t2 = (max[i] - o[i]) / d[i];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
			}
			if (near < 0f || far < near)
				return false;
			pDistance = Vector3.Distance(pRay.origin, t.TransformPoint(origin + direction * near));
			return true;
		}
	}

	public sealed class BoxCollider : Collider
	{
	}

	public struct RaycastHit
	{
		internal Collider _Collider;
		internal float _Distance;

		public Collider collider { get { return _Collider; } }
		public float distance { get { return _Distance; } }
	}

	public static class Physics
	{
		public static bool Raycast(Ray pRay, out RaycastHit pHitInfo)
		{
			pHitInfo = new RaycastHit();
			foreach (RaycastHit hit in RaycastAll(pRay))
			{
				if ((object)pHitInfo._Collider == null || hit._Distance < pHitInfo._Distance)
					pHitInfo = hit;
			}
			return (object)pHitInfo._Collider != null;
		}

		public static RaycastHit[] RaycastAll(Ray pRay)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (GameObject go in Engine.ms_Objects)
			{
				if (go._Destroyed || !go._InHierarchy)
					continue;
				foreach (Component c in go._Components)
				{
					Collider collider = c as Collider;
					RaycastHit hit = new RaycastHit();
					if (collider != null && collider.Hit(pRay, out hit._Distance))
					{
						hit._Collider = collider;
						hits.Add(hit);
					}
				}
			}
			return hits.ToArray();
		}
	}

	public sealed class Camera : Behaviour
	{
		static readonly float ms_Tan = (float)Math.Tan(Math.PI / 6);

		public static Camera main { get { return Engine.MainCamera; } }
		public Rect rect { get; set; } = new Rect(0, 0, 1, 1);

		public Ray ScreenPointToRay(Vector3 pPosition)
		{
			Vector3 origin = transform.position;
			// With the simulated pointer on, pPosition is ignored and the ray aims at that world
			// point; Unity casts through the given screen point.
			if (Input.ms_Pointing)
				return new Ray(origin, Input.ms_Pointer - origin);
			// Projection uses a fixed 60-degree vertical view over the whole screen, so rect is
			// ignored, unlike Unity.
			Vector3 local = new Vector3((pPosition.x / Screen.width * 2f - 1f) * ms_Tan * Screen.width / Screen.height, (pPosition.y / Screen.height * 2f - 1f) * ms_Tan, 1f);
			return new Ray(origin, transform.rotation * local);
		}

		public Vector3 WorldToScreenPoint(Vector3 pPosition)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (pPosition - transform.position);
			float x = local.x / (local.z * ms_Tan * Screen.width / Screen.height);
			float y = local.y / (local.z * ms_Tan);
			return new Vector3((x + 1f) * 0.5f * Screen.width, (y + 1f) * 0.5f * Screen.height, local.z);
		}
	}

	public class Renderer : Component
	{
		internal Material _Material;
		[NonSerialized] internal bool _Instanced;

		public bool enabled { get; set; } = true;

		public Material material
		{
			get
			{
				if (!_Instanced)
				{
					_Material = _Material == null ? new Material() : _Material.Copy();
					_Instanced = true;
				}
				return _Material;
			}
			set { _Material = value; _Instanced = true; }
		}

		public Material sharedMaterial
		{
			get { return _Material; }
			set { _Material = value; _Instanced = false; }
		}

		public Bounds bounds
		{
			get
			{
				Bounds local = Mesh.LocalBounds(GetComponent<MeshFilter>());
				Bounds world = new Bounds(transform.TransformPoint(local.min), Vector3.zero);
				for (int i = 0; i < 8; ++i)
				{
					Vector3 corner = new Vector3((i & 1) == 0 ? local.min.x : local.max.x, (i & 2) == 0 ? local.min.y : local.max.y, (i & 4) == 0 ? local.min.z : local.max.z);
					world.Encapsulate(transform.TransformPoint(corner));
				}
				return world;
			}
		}
	}

	public sealed class MeshRenderer : Renderer
	{
	}

	public sealed class LineRenderer : Renderer
	{
		internal Vector3[] _Positions = new Vector3[0];
		internal float _StartWidth = 1f;
		internal float _EndWidth = 1f;

		public bool useWorldSpace { get; set; } = true;

		public void SetVertexCount(int pCount)
		{
			Array.Resize(ref _Positions, pCount);
		}

		public void SetWidth(float pStart, float pEnd)
		{
			_StartWidth = pStart;
			_EndWidth = pEnd;
		}

		public void SetPosition(int pIndex, Vector3 pPosition)
		{
			_Positions[pIndex] = pPosition;
		}
	}

	public sealed class MeshFilter : Component
	{
		public Mesh mesh { get; set; }
		/// <summary>
		/// Both names share one mesh here; in Unity reading mesh gives an instanced copy.
		/// </summary>
		public Mesh sharedMesh { get { return mesh; } set { mesh = value; } }
	}

	public sealed class TextMesh : Component
	{
		public string text { get; set; } = "";
		public TextAlignment alignment { get; set; }
		public TextAnchor anchor { get; set; }
	}

	public sealed class ParticleEmitter : Component
	{
		public bool emit { get; set; } = true;
		public float maxSize { get; set; } = 1f;
		public int particleCount { get; private set; }

		public void Emit(int pCount)
		{
			particleCount += pCount;
		}
	}

	public sealed class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
		}
	}

	public sealed class AudioSource : Behaviour
	{
		[NonSerialized] bool _Playing;
		[NonSerialized] float _End;

		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public bool mute { get; set; }
		public float pitch { get; set; } = 1f;
		public float volume { get; set; } = 1f;
		/// <summary>
		/// Without loop this is true only until the delay has passed, as clip length is ignored; in
		/// Unity it stays true while the clip plays.
		/// </summary>
		public bool isPlaying { get { return _Playing && clip != null && (loop || Time.time < _End); } }

		public void Play()
		{
			PlayDelayed(0f);
		}

		public void PlayDelayed(float pDelay)
		{
			if (clip == null)
				return;
			_Playing = true;
			_End = Time.time + pDelay;
			if (!mute)
				Engine.Print("Sound: " + clip.name);
		}
	}
}
