// Stand-in for the UI kit's widgets: plain components that keep what the scripts set. Nothing is
// drawn; the example prints them.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
}

public class UILabel : MonoBehaviour
{
	public string text = string.Empty;
}

public class UIInput : MonoBehaviour
{
	public string text = string.Empty;
}

public class UISprite : MonoBehaviour
{
}

public class UIImageButton : MonoBehaviour
{
}

public class UIRoot : MonoBehaviour
{
	public int manualHeight;
}

public static class NGUITools
{
	/// <summary>Both bounds are included.</summary>
	public static int RandomRange(int min, int max) { return Random.Range(min, max + 1); }
}
