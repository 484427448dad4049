// Stand-in for the engine's renderer, material and textures (UnityEngine): nothing is drawn, the
// objects only hold what the scripts set.
namespace UnityEngine
{
	public class Renderer : Component
	{
		public Material sharedMaterial = new Material();
	}

	public class Material
	{
		public Texture mainTexture;
	}

	public class Texture
	{
	}

	/// <summary>A blank placeholder: the image's bytes are not decoded.</summary>
	public class Texture2D : Texture
	{
	}
}
