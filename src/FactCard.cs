using UnityEngine;

/// <summary>
/// The vertical fact card (timesee on top, timeser below the times symbol, the answer under the
/// line), the sibling of HorizontalFact: a copy of the card template, answered as FactBase says.
/// </summary>
public class FactCard : FactBase
{
	public FactCard(int _timeser, int _timesee, GameObject _cardGameObject) : base(_timeser, _timesee)
	{
		horizontal = false;
		ConstructCard(_cardGameObject);
		Reset();
	}

	// The card takes the given transform's place, as HorizontalFact's does.
	public void SetTransform(Transform transform)
	{
		cardGameObject.transform.localPosition = transform.position;
		cardGameObject.transform.localRotation = transform.rotation;
		cardGameObject.transform.localScale = transform.localScale;
	}

	public void Destroy()
	{
		if (cardGameObject)
			Object.Destroy(cardGameObject);
	}

	protected void ConstructCard(GameObject _cardGameObject)
	{
		cardGameObject = (GameObject)Object.Instantiate(_cardGameObject);
		timesee1s = cardGameObject.transform.FindChild("Timesee1 (top)").gameObject;
		timesee10s = cardGameObject.transform.FindChild("Timesee2 (top)").gameObject;
		timeser1s = cardGameObject.transform.FindChild("Timeser1 (bottom)").gameObject;
		timeser10s = cardGameObject.transform.FindChild("Timeser2 (bottom)").gameObject;
		digit1s = cardGameObject.transform.FindChild("Answer1").gameObject;
		digit10s = cardGameObject.transform.FindChild("Answer2").gameObject;
		digit100s = cardGameObject.transform.FindChild("Answer3").gameObject;
		timesSymbol = cardGameObject.transform.FindChild("Times Symbol").gameObject;

		// The answer is right-aligned under the factors: a shorter product moves its digits right
		// by the slots it leaves empty, as on HorizontalFact.
		const float spacing = 1.5f;
		int product = timeser * timesee;
		int emptySlots = (product < 10) ? 2 : ((product < 100) ? 1 : 0);
		foreach (GameObject digit in new GameObject[] { digit1s, digit10s })
		{
			Vector3 v = digit.transform.localPosition;
			v.x += spacing * emptySlots;
			digit.transform.localPosition = v;
		}
	}
}
