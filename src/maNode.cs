/*
 * Holds a name, a color and an intensity value, with no behavior.
 */
using UnityEngine;

public class maNode {

	public string name;
	public Color color;
	public float intensity;

}
