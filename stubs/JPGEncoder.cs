// Replacement for the JPGEncoder script: encodes a texture's pixels as a JPEG of the given
// quality, handing the work to the StbImageWriteSharp package.
using System.IO;
using StbImageWriteSharp;
using UnityEngine;

public class JPGEncoder
{
	byte[] bytes;

	public bool isDone { get; private set; }

	/// <summary>Encodes at once; quality runs from 1 to 100.</summary>
	public JPGEncoder(Texture2D texture, float quality)
	{
		using (MemoryStream stream = new MemoryStream())
		{
			new ImageWriter().WriteJpg(texture.GetRawTextureData(), texture.width, texture.height, ColorComponents.RedGreenBlueAlpha, stream, Mathf.RoundToInt(Mathf.Clamp(quality, 1f, 100f)));
			bytes = stream.ToArray();
		}
		isDone = true;
	}

	public byte[] GetBytes() { return bytes; }
}
