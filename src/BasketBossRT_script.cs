/*
 * Declares an empty class whose parameterless constructor does nothing.
 */
using UnityEngine;

public class BasketBossRT_script
{
	public BasketBossRT_script()
	{
	}
}
