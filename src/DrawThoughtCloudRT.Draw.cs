using UnityEngine;

/// <summary>
/// The drawing half of DrawThoughtCloudRT, as its twin DrawThoughtCloud_PS draws: the cloud fades
/// in with its hum, faces the camera about the vertical axis and shows a flickering lightning
/// picture cut by the mask, smoke particles and the number; a throw sends the ball from the cloud
/// to the aim point, and the ball's hit flash is drawn with it.
/// </summary>
public partial class DrawThoughtCloudRT
{
	protected const float fadeInTime = 0.5f;
	protected const float ballSpeed = 20.0f;

	protected void _DoPostRenderFrame()
	{
		cloudAlpha = Mathf.Min(1.0f, cloudAlpha + Time.deltaTime / fadeInTime);
		thoughtCloudAlpha = cloudAlpha * alpha;
		DrawThoughtCloud_PS.thoughtCloudAlpha = thoughtCloudAlpha;	// the particles read that one
		Shader.SetGlobalFloat("_ThoughtCloud", thoughtCloudAlpha);
		cloudOn.transform.position = position;
		if (!cloudOn.audio.isPlaying)
			cloudOn.audio.Play();

		ThrowBall();

		Vector3 forward = Camera.main.transform.position - position;
		forward.y = 0.0f;
		forward.Normalize();
		if (forward.sqrMagnitude < 0.001f)
			return;		// the camera is in the cloud
		Vector3 up = Vector3.up;
		Vector3 right = Vector3.Cross(up, forward).normalized;
		float w = width * scale, h = height * scale;

		// the cloud's rectangle, corners ordered as the strip draws them
		Vector3 botLeft = position + right * (w / 2.0f);
		Vector3[] quad = { botLeft + up * h - right * w, botLeft + up * h, botLeft, botLeft - right * w };

		if (Time.time - startTime >= 0.1f)
		{
			int idx;
			do idx = Random.Range(0, lightning.Length); while (idx == priorLightningIdx && lightning.Length > 1);
			priorLightningIdx = idx;
			startTime = Time.time;
		}
		Shader.SetGlobalTexture("_DrawThoughtCloudMaterialMaskTexture", thoughtMask);
		Shader.SetGlobalTexture("_DrawThoughtCloudMaterialTexture", lightning[priorLightningIdx]);
		DrawQuad(DrawThoughtCloudMaskMaterial, quad);
		DrawQuad(DrawThoughtPushZMaterial, quad);
		DrawQuad(DrawThoughtCloudMaterial, quad);

		if (particleSystem == null)
		{
			particleSystem = new ThoughtParticleSystem();
			particleSystem.particleTexture = smoke;
		}
		particleSystem.lowerLft = botLeft;
		particleSystem.extents = new Vector3(w, h, 0.0f);
		particleSystem.forward = forward;
		particleSystem.up = up;
		particleSystem.right = right;
		particleSystem.DoPostRenderFrame();

		if (drawNumber)
		{
			float letterSize = 0.5f * scale;
			drawDigits.position = position + up * (h / 2.0f - letterSize / 2.0f) + forward * 0.1f;
			drawDigits.forward = forward;
			drawDigits.up = up;
			drawDigits.height = letterSize;
			drawDigits.number = number;
			drawDigits.colorIdx = colorIdx;
			drawDigits.drawCursor = drawCursor;
			drawDigits.drawSpace = drawSpace;
			drawDigits.alpha = thoughtCloudAlpha;
			drawDigits.alignment = (int)DrawDigits.Alignment.CENTER;
			drawDigits.zTest = false;
			drawDigits.DoPostRenderFrame();
		}
	}

	// A throw launches the ball from the cloud straight at the aim point; the ball's own trigger
	// marks the hit, after which it draws its flash.
	protected void ThrowBall()
	{
		if (startThrow)
		{
			startThrow = false;
			throwing = true;
			ball.SetActiveRecursively(true);
			ball.transform.position = position + Vector3.up * (height * scale / 2.0f);
			ball.rigidbody.useGravity = false;
			ball.rigidbody.velocity = (bossLoc - ball.transform.position).normalized * ballSpeed;
			ball.audio.Play();
		}
		if (throwing && bcont.hit)
			throwing = false;
		bcont.DoPostRenderFrame();
	}

	protected void DrawQuad(Material material, Vector3[] quad)
	{
		if (!material.SetPass(0))
			return;
		GL.PushMatrix();
		GL.Begin(GL.TRIANGLE_STRIP);
		GL.TexCoord2(0.0f, 1.0f); GL.Vertex(quad[0]);
		GL.TexCoord2(1.0f, 1.0f); GL.Vertex(quad[1]);
		GL.TexCoord2(0.0f, 0.0f); GL.Vertex(quad[2]);
		GL.TexCoord2(1.0f, 0.0f); GL.Vertex(quad[3]);
		GL.End();
		GL.PopMatrix();
	}
}
