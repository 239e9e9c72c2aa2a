// Stand-in for the outside image effect BlurEffect (global namespace): an empty image effect.
using UnityEngine;

public class BlurEffect : MonoBehaviour
{
	void OnRenderImage(RenderTexture source, RenderTexture destination) { Graphics.Blit(source, destination); }
}
