// Stand-in for the NGUI asset: UITexture, a widget showing a texture.
using UnityEngine;

public class UITexture : UIWidget
{
	public Texture mainTexture;
}
