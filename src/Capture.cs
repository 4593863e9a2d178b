/*
 * Renders the camera on this object into its target texture and saves the pixels as a PNG named
 * after the active scene, under the project's Resources/StageTexture/Capture folder. CaptureOn
 * drives the whole path: it builds the file name, sets the read size, then renders, reads and
 * saves.
 */
using UnityEngine;

public class Capture : MonoBehaviour
{
    private	string dataPath;
	private	string addressName;
	private	string photoName;
	private Camera captureCamera;

	private int width;
	private int heigth;

	private void Save(byte[] bytes)
	{
		string path = dataPath + addressName + photoName;
		System.IO.File.WriteAllBytes(path, bytes);
	}

	private void SetName()
	{
		dataPath = Application.dataPath;
		addressName = "/Resources/StageTexture/Capture";
		photoName = @"/" + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + ".png";
	}

	private void SetSize()
	{
		RenderTexture tmp = Resources.Load<RenderTexture>("StageTexture/StageTexture");
		// If the StageTexture resource is missing, width and height keep their old values, which
		// are 0 on the first call.
		if (tmp == null) return;
		width = 1280;
		heigth = 720;
		tmp = new RenderTexture(width, heigth, tmp.depth);
	}

	public void CaptureOn()
	{
		SetName();
        SetSize();

        captureCamera = transform.GetComponent<Camera>();

		RenderTexture currentRT = RenderTexture.active;
		RenderTexture.active = captureCamera.targetTexture;

		Texture2D texture = new Texture2D(width, heigth, TextureFormat.ARGB32, true);

		captureCamera.Render();

		texture.ReadPixels(new Rect(0, 0, width, heigth), 0, 0, true);
		texture.Apply();

		RenderTexture.active = currentRT;

		byte[] bytes = texture.EncodeToPNG();
		DestroyImmediate(texture);

		Save(bytes);
	}
}
