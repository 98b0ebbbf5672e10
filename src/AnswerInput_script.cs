using UnityEngine;

/// <summary>
/// Shows numbers on the digit quads of the cards and number billboards. Each quad's material
/// shows one cell of a number texture of twelve cells, left to right 1 to 9, 0, space and
/// cursor (the table DrawDigits reads); a quad with no digit to show is hidden.
/// </summary>
public class AnswerInput_script : MonoBehaviour
{
	// The digits of number, first digit first, on three quads from the left.
	public static void PlaceDigits(int number, GameObject digit1, GameObject digit2, GameObject digit3)
	{
		string s = number.ToString();
		GameObject[] slots = { digit1, digit2, digit3 };
		for (int i = 0; i < slots.Length; i++)
			ShowDigit(slots[i], (i < s.Length) ? s[i] - '0' : -1);
	}

	// One digit (0 to 9) on a quad; -1 hides the quad.
	public static void ShowDigit(GameObject quad, int digit)
	{
		quad.active = (digit >= 0);
		if (digit < 0)
			return;
		Material material = quad.renderer.material;
		material.mainTextureScale = new Vector2(1.0f / 12.0f, 1.0f);
		material.mainTextureOffset = new Vector2(((digit == 0) ? 9 : digit - 1) / 12.0f, 0.0f);
	}
}
