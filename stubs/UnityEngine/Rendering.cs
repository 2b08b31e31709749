// Stand-in for the Unity engine: renderers, materials, shaders, textures and lights. Nothing is
// drawn; each keeps the state the game sets.
namespace UnityEngine
{
	public class Renderer : Component
	{
		Material[] m_Materials = new Material[0];

		public bool enabled = true;

		/// <summary>The first material.</summary>
		public Material material {
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set {
				if (m_Materials.Length == 0)
					m_Materials = new Material[1];
				m_Materials[0] = value;
			}
		}

		/// <summary>A copy of the material array; assign an array back to change them.</summary>
		public Material[] materials {
			get { return (Material[])m_Materials.Clone(); }
			set { m_Materials = (Material[])value.Clone(); }
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
	}

	public class Shader : Object
	{
		/// <summary>The shader of that name (every name is known here).</summary>
		public static Shader Find(string name) {
			Shader shader = new Shader();
			shader.name = name;
			return shader;
		}
	}

	public class Material : Object
	{
		public Shader shader;
		public Texture mainTexture;
		public Color color = Color.white;

		public Material(Shader shader) { this.shader = shader; }

		/// <summary>A copy of the material.</summary>
		public Material(Material source) {
			name = source.name;
			shader = source.shader;
			mainTexture = source.mainTexture;
			color = source.color;
		}
	}

	public class Texture : Object
	{
		internal int m_Width;
		internal int m_Height;

		public int width { get { return m_Width; } }
		public int height { get { return m_Height; } }
	}

	/// <summary>A blank image of the given size.</summary>
	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) {
			m_Width = width;
			m_Height = height;
		}
	}

	public class Light : Behaviour
	{
	}
}
