// Stand-in for the Unity engine (UnityEngine): the built-in components. Nothing is drawn; what the
// game sets is kept, and a TextMesh writes its text to the console when it changes.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		[SerializeField] bool m_Enabled = true;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
	}

	public class MeshRenderer : Renderer { }

	public class MeshFilter : Component { }

	public class Collider : Component
	{
		[SerializeField] bool m_Enabled = true;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
	}

	/// <summary>An orthographic camera: screen points map to the world through its position, size and the screen.</summary>
	public sealed class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public float depth;
		public int cullingMask = -1;

		public float aspect { get { return (float)Screen.width / Screen.height; } }

		public static Camera main
		{
			get
			{
				foreach (var c in Object.FindObjectsOfType<Camera>())
					if (c.enabled && c.gameObject.tag == "MainCamera") return c;
				return null;
			}
		}
		public static Camera mainCamera { get { return main; } }

		float UnitsPerPixel { get { return orthographicSize * 2f / Screen.height; } }

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector3 p = transform.position;
			return new Vector3(p.x + (position.x - Screen.width / 2f) * UnitsPerPixel,
				p.y + (position.y - Screen.height / 2f) * UnitsPerPixel, p.z + position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 p = transform.position;
			return new Vector3(Screen.width / 2f + (position.x - p.x) / UnitsPerPixel,
				Screen.height / 2f + (position.y - p.y) / UnitsPerPixel, position.z - p.z);
		}
	}

	public sealed class TextMesh : Component
	{
		[SerializeField] string m_Text = string.Empty;
		public Color color = Color.white;

		public string text
		{
			get { return m_Text; }
			set
			{
				if (m_Text == value) return;
				m_Text = value;
				Engine.Show(this, value);
			}
		}
	}

	public sealed class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Clear() { }
	}

	public sealed class GUITexture : Behaviour
	{
		public Color color = Color.gray;
	}

	/// <summary>A sound by name; there is no audio device, so a clip is a blank placeholder.</summary>
	public sealed class AudioClip : Object
	{
		public AudioClip(string name) { this.name = name; }
	}

	/// <summary>With no audio device, a clip played while the listener is not muted prints [sound] NAME.</summary>
	public sealed class AudioSource : Behaviour
	{
		public float pitch = 1f;

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (AudioListener.volume > 0f) Engine.output("[sound] " + clip.name);
		}
	}
}
