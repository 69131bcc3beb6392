// Stand-in for the Unity engine: cameras, renderers, materials, textures, particles and lights. Nothing is
// drawn; these hold the values scripts set and read. Camera converts points with plain orthographic math.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum CameraClearFlags
	{
		Skybox = 1,
		SolidColor = 2,
		Depth = 3,
		Nothing = 4
	}

	/// <summary>An orthographic camera looking along its transform's forward; it covers the whole screen.</summary>
	public sealed class Camera : Behaviour
	{
		private float m_orthographicSize = 5f;
		private float m_nearClipPlane = 0.3f;

		public Color backgroundColor { get; set; }
		public CameraClearFlags clearFlags { get; set; }
		public float nearClipPlane { get { return m_nearClipPlane; } set { m_nearClipPlane = value; } }
		/// <summary>Half the height of the view in world units.</summary>
		public float orthographicSize { get { return m_orthographicSize; } set { m_orthographicSize = value; } }
		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }

		/// <summary>The first enabled active camera tagged "MainCamera", else the first enabled active camera.</summary>
		public static Camera main
		{
			get
			{
				Camera l_first = null;
				foreach (Camera l_camera in EngineLoop.s_cameras)
				{
					if (!l_camera.m_destroyed && l_camera.enabled && l_camera.gameObject.activeInHierarchy)
					{
						if (l_camera.CompareTag("MainCamera"))
						{
							return l_camera;
						}
						if (l_first == null)
						{
							l_first = l_camera;
						}
					}
				}
				return l_first;
			}
		}

		private float Aspect { get { return Screen.height == 0 ? 1f : (float)Screen.width / Screen.height; } }

		/// <summary>Viewport point (0..1 across the view, z = distance along forward) to world.</summary>
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			Transform l_t = transform;
			float l_x = (position.x - 0.5f) * 2f * m_orthographicSize * Aspect;
			float l_y = (position.y - 0.5f) * 2f * m_orthographicSize;
			return l_t.position + l_t.right * l_x + l_t.up * l_y + l_t.forward * position.z;
		}

		/// <summary>World point to viewport (0..1 across the view, z = distance along forward).</summary>
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Transform l_t = transform;
			Vector3 l_d = position - l_t.position;
			float l_x = Vector3.Dot(l_d, l_t.right) / (2f * m_orthographicSize * Aspect) + 0.5f;
			float l_y = Vector3.Dot(l_d, l_t.up) / (2f * m_orthographicSize) + 0.5f;
			return new Vector3(l_x, l_y, Vector3.Dot(l_d, l_t.forward));
		}

		/// <summary>Screen point (pixels, z = distance along forward) to world.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return ViewportToWorldPoint(new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z));
		}

		/// <summary>World point to screen (pixels, z = distance along forward).</summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 l_viewport = WorldToViewportPoint(position);
			return new Vector3(l_viewport.x * pixelWidth, l_viewport.y * pixelHeight, l_viewport.z);
		}
	}

	/// <summary>A shader (named only).</summary>
	public class Shader : Object
	{
	}

	/// <summary>A texture of a size; textures are known by name.</summary>
	public class Texture : Object
	{
		public int width { get; set; }
		public int height { get; set; }
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth)
		{
			this.width = width;
			this.height = height;
		}
	}

	/// <summary>A movie; ready to play at once. The host sets its duration in seconds.</summary>
	public sealed class MovieTexture : Texture
	{
		private bool m_isReadyToPlay = true;

		public float duration { get; set; }
		public bool isReadyToPlay { get { return m_isReadyToPlay; } set { m_isReadyToPlay = value; } }

		public void Play()
		{
		}

		public void Stop()
		{
		}
	}

	/// <summary>A material: a shader and its named colours, numbers, vectors and textures.</summary>
	public class Material : Object
	{
		private Dictionary<string, Color> m_colors = new Dictionary<string, Color>();
		private Dictionary<string, float> m_floats = new Dictionary<string, float>();
		private Dictionary<string, Vector4> m_vectors = new Dictionary<string, Vector4>();
		private Dictionary<string, Texture> m_textures = new Dictionary<string, Texture>();
		private Dictionary<string, Vector2> m_offsets = new Dictionary<string, Vector2>();
		private Dictionary<string, Vector2> m_scales = new Dictionary<string, Vector2>();

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		/// <summary>A copy of source.</summary>
		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			m_colors = new Dictionary<string, Color>(source.m_colors);
			m_floats = new Dictionary<string, float>(source.m_floats);
			m_vectors = new Dictionary<string, Vector4>(source.m_vectors);
			m_textures = new Dictionary<string, Texture>(source.m_textures);
			m_offsets = new Dictionary<string, Vector2>(source.m_offsets);
			m_scales = new Dictionary<string, Vector2>(source.m_scales);
		}

		private Material()
		{
		}

		private Shader shader;
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

		public Color GetColor(string name)
		{
			Color l_color;
			return m_colors.TryGetValue(name, out l_color) ? l_color : new Color(0f, 0f, 0f, 0f);
		}

		public Texture GetTexture(string name)
		{
			Texture l_texture;
			return m_textures.TryGetValue(name, out l_texture) ? l_texture : null;
		}

		public Vector2 GetTextureOffset(string name)
		{
			Vector2 l_offset;
			return m_offsets.TryGetValue(name, out l_offset) ? l_offset : Vector2.zero;
		}

		public Vector2 GetTextureScale(string name)
		{
			Vector2 l_scale;
			return m_scales.TryGetValue(name, out l_scale) ? l_scale : new Vector2(1f, 1f);
		}

		public void SetColor(string name, Color value) { m_colors[name] = value; }
		public void SetFloat(string name, float value) { m_floats[name] = value; }
		public void SetInt(string name, int value) { m_floats[name] = value; }
		public void SetVector(string name, Vector4 value) { m_vectors[name] = value; }
		public void SetTexture(string name, Texture value) { m_textures[name] = value; }
		public void SetTextureOffset(string name, Vector2 value) { m_offsets[name] = value; }
		public void SetTextureScale(string name, Vector2 value) { m_scales[name] = value; }

		/// <summary>The properties set on it, " name value" each (what a host prints of a material).</summary>
		public override string ToString()
		{
			System.Text.StringBuilder l_text = new System.Text.StringBuilder();
			foreach (KeyValuePair<string, Color> l_pair in m_colors) l_text.Append(' ').Append(l_pair.Key).Append(' ').Append(l_pair.Value);
			foreach (KeyValuePair<string, float> l_pair in m_floats) l_text.Append(' ').Append(l_pair.Key).Append(' ').Append(l_pair.Value.ToString(System.Globalization.CultureInfo.InvariantCulture));
			foreach (KeyValuePair<string, Vector4> l_pair in m_vectors) l_text.Append(' ').Append(l_pair.Key).Append(' ').Append(l_pair.Value);
			foreach (KeyValuePair<string, Vector2> l_pair in m_offsets) l_text.Append(' ').Append(l_pair.Key).Append(" offset ").Append(l_pair.Value);
			return l_text.ToString();
		}
	}

	/// <summary>Base of renderers: whether it is shown and its materials.</summary>
	public class Renderer : Component
	{
		private bool m_enabled = true;
		private Material[] m_materials = new Material[1];
		private bool m_instanced;

		public bool enabled { get { return m_enabled; } set { m_enabled = value; } }

		public Material sharedMaterial
		{
			get { return m_materials.Length > 0 ? m_materials[0] : null; }
			set
			{
				if (m_materials.Length == 0)
				{
					m_materials = new Material[1];
				}
				m_materials[0] = value;
				m_instanced = false;
			}
		}

		/// <summary>This renderer's own copy of its materials (made on first use, as Unity does).</summary>
		public Material material
		{
			get
			{
				Instance();
				return sharedMaterial;
			}
			set
			{
				sharedMaterial = value;
				m_instanced = true;
			}
		}

		public Material[] materials
		{
			get
			{
				Instance();
				return (Material[])m_materials.Clone();
			}
			set
			{
				m_materials = (Material[])value.Clone();
				m_instanced = true;
			}
		}

		private void Instance()
		{
			if (m_instanced)
			{
				return;
			}
			m_instanced = true;
			for (int i = 0; i < m_materials.Length; ++i)
			{
				if (m_materials[i] != null)
				{
					Material l_copy = new Material(m_materials[i]);
					l_copy.name = m_materials[i].name + " (Instance)";
					m_materials[i] = l_copy;
				}
			}
		}

		internal override void OnCloned()
		{
			m_instanced = false;
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	/// <summary>A line through positions (an index past the vertex count throws); widths are not kept.</summary>
	public sealed class LineRenderer : Renderer
	{
		private Vector3[] m_positions = new Vector3[2];

		public void SetVertexCount(int count)
		{
			Array.Resize(ref m_positions, Math.Max(0, count));
		}

		public void SetPosition(int index, Vector3 position)
		{
			m_positions[index] = position;
		}

		public void SetWidth(float start, float end)
		{
		}
	}

	public sealed class TrailRenderer : Renderer
	{
		public void Clear()
		{
		}
	}

	/// <summary>A particle system (Unity 5 API): playing state and time; no particles are simulated.</summary>
	public sealed class ParticleSystem : Component
	{
		private bool m_playing = true;
		private bool m_paused;
		private float m_startTime;
		private float m_pausedAt;
		private float m_duration = 5f;
		private bool m_loop = true;
		private int m_maxParticles = 1000;

		public ParticleSystem()
		{
			m_startTime = Time.time;
		}

		public float duration { get { return m_duration; } set { m_duration = value; } }
		public bool loop { get { return m_loop; } set { m_loop = value; } }
		public int maxParticles { get { return m_maxParticles; } set { m_maxParticles = value; } }
		private bool isPlaying { get { return m_playing && !m_paused && (m_loop || Elapsed < m_duration); } }

		/// <summary>Seconds into the current cycle.</summary>
		public float time
		{
			get
			{
				float l_elapsed = Elapsed;
				return m_loop && m_duration > 0f ? Mathf.Repeat(l_elapsed, m_duration) : Math.Min(l_elapsed, m_duration);
			}
			set
			{
				m_startTime = Time.time - value;
				m_pausedAt = value;
			}
		}

		private float Elapsed { get { return m_paused ? m_pausedAt : Time.time - m_startTime; } }

		public void Play()
		{
			Play(true);
		}

		public void Play(bool withChildren)
		{
			if (m_paused)
			{
				m_startTime = Time.time - m_pausedAt;
			}
			else if (!isPlaying)
			{
				m_startTime = Time.time;
			}
			m_playing = true;
			m_paused = false;
			ForChildren(withChildren, p => p.Play(false));
		}

		public void Stop()
		{
			m_playing = false;
			m_paused = false;
			ForChildren(true, p => p.Stop());
		}

		public void Pause(bool withChildren)
		{
			if (m_playing && !m_paused)
			{
				m_pausedAt = Time.time - m_startTime;
				m_paused = true;
			}
			ForChildren(withChildren, p => p.Pause(false));
		}

		public void Clear(bool withChildren)
		{
		}

		/// <summary>Playing (or paused) and, when not looping, within its duration; with children, any of them.</summary>
		public bool IsAlive(bool withChildren)
		{
			bool l_alive = m_playing && (m_loop || Elapsed < m_duration);
			if (!l_alive && withChildren)
			{
				foreach (ParticleSystem l_child in GetComponentsInChildren<ParticleSystem>(true))
				{
					if (l_child != this && l_child.IsAlive(false))
					{
						return true;
					}
				}
			}
			return l_alive;
		}

		private void ForChildren(bool withChildren, Action<ParticleSystem> action)
		{
			if (!withChildren)
			{
				return;
			}
			foreach (ParticleSystem l_child in GetComponentsInChildren<ParticleSystem>(true))
			{
				if (l_child != this)
				{
					action(l_child);
				}
			}
		}

		internal override void OnCloned()
		{
			m_startTime = Time.time;
		}
	}

	public class Light : Behaviour
	{
	}

	public class Font : Object
	{
	}

	/// <summary>A 3D text.</summary>
	public class TextMesh : Component
	{
		public string text { get; set; }
	}

	public class GUIElement : Behaviour
	{
	}

	public sealed class GUIText : GUIElement
	{
		public int fontSize { get; set; }
	}

	/// <summary>Editor drawing helpers; nothing is drawn.</summary>
	public static class Gizmos
	{
		public static Color color { get; set; }

		public static void DrawLine(Vector3 from, Vector3 to)
		{
		}

		public static void DrawWireSphere(Vector3 center, float radius)
		{
		}
	}

	/// <summary>Rendering commands; nothing is drawn.</summary>
	public static class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest)
		{
		}

		public static void Blit(Texture source, RenderTexture dest, Material mat)
		{
		}
	}
}
