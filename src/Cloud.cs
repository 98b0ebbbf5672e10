using UnityEngine;

/// <summary>
/// The sky clouds of the Ruins E room, the objects named Cloud1, Cloud2, ... : Update turns them
/// slowly about the room's vertical axis each frame, as the level's Update asks.
/// </summary>
public class Cloud
{
	protected Transform[] clouds;
	protected const float degreesPerSecond = 1.0f;

	public Cloud()
	{
		int count = 0;
		while (GameObject.Find("Cloud" + (count + 1)) != null)
			count++;
		clouds = new Transform[count];
		for (int i = 0; i < count; i++)
			clouds[i] = GameObject.Find("Cloud" + (i + 1)).transform;
	}

	public void Update()
	{
		Quaternion turn = Quaternion.Euler(0, degreesPerSecond * Time.deltaTime, 0);
		for (int i = 0; i < clouds.Length; i++)
		{
			clouds[i].position = turn * clouds[i].position;
			clouds[i].rotation = turn * clouds[i].rotation;
		}
	}
}
