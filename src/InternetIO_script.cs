using UnityEngine;
using System.Collections;

public class InternetIO_script : MonoBehaviour
{
	public static InternetIO_script s_InternetIO_script;

	public static void UploadScreenShot()
	{
		_UploadScreenShot();
	}
	
	// Use this for initialization
	public void Awake()
	{
		s_InternetIO_script = this;
	}
	
	protected static void _UploadScreenShot()
	{
		// Needs an instance whose Awake has stored itself in the static. Until then
		// s_InternetIO_script is null.
		s_InternetIO_script.StartCoroutine("UploadPNG");
	}

	/// <summary>
	/// Captures the whole screen at end of frame, PNG-encodes it and posts it as the form field
	/// "fileUpload". The result is only printed.
	/// </summary>
	public IEnumerator UploadPNG()
	{
	    // We should only read the screen after all rendering is complete
	    yield return new WaitForEndOfFrame();
	
	    // Create a texture the size of the screen, RGB24 format
	    int width = Screen.width;
	    int height = Screen.height;
	    Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
	
	    // Read screen contents into the texture
	    tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
	    tex.Apply();
	
	    // Encode texture into PNG
	    byte[] bytes = tex.EncodeToPNG();
	    // Only the encoded bytes are needed for the upload, so the texture is freed here.
	    Destroy(tex);

	    // Create a Web Form
	    WWWForm form = new WWWForm();
	    form.AddBinaryData("fileUpload", bytes, "ScreenShot.png", "multipart/form-data");
	    string url = "http://www.dorverix.com/UploadScreenshots.php";

	    // Upload to a cgi script
	    WWW w;
	    w = new WWW(url, form);
	    yield return w;
	    
	    

	    if (!string.IsNullOrEmpty(w.error)) {
	        print(w.error);
	    }
	    else {
	        print("Finished Uploading Screenshot");
	    }
	}
	
}
