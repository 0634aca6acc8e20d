// Stand-in for the Unity engine's Camera, renderers, materials, textures and sprites (no renderer: blank placeholders).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public static Camera main => Engine.activeObjects().Find(_gameObject => _gameObject.tag == "MainCamera" && _gameObject.GetComponent<Camera>() != null)?.GetComponent<Camera>();

		public Ray ScreenPointToRay(Vector3 _position) => new Ray(new Vector3(_position.x, transform.position.y, _position.y), -Vector3.up);
	}

	public class Material : Object
	{
		private Dictionary<string, Color> m_colors = new Dictionary<string, Color>();

		internal Material()
		{
		}

		public Material(Material _source) => m_colors = new Dictionary<string, Color>(_source.m_colors);

		public void SetColor(string _name, Color _value) => m_colors[_name] = _value;

		public Color GetColor(string _name) => m_colors.TryGetValue(_name, out Color _value) ? _value : Color.white;
	}

	public class Renderer : Component
	{
		private Material m_material;

		public Material material
		{
			get => m_material ??= new Material();
			set => m_material = value;
		}

		internal override void onCopied()
		{
			if (m_material is not null)
			{
				m_material = new Material(m_material);
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public enum TextureFormat
	{
		ETC2_RGB = 45
	}

	public class Texture : Object
	{
	}

	public class Texture2D : Texture
	{
		public Texture2D(int _width, int _height)
		{
		}
	}

	public class Sprite : Object
	{
	}
}
