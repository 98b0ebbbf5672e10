/*
 * Plays the assemble-hit clip on this object's AudioSource when it hits objects on layer 2 or 16,
 * with volume taken from impact speed.
 */
using UnityEngine;

public class RockyCollisionMono_script : MonoBehaviour
{
	protected AudioSource piece;
	
	private void Start ()
	{
		piece = transform.gameObject.audio;
		if(piece == null)
		{
			Debug.Log("Audio Null");
		}
		piece.clip = SndR.R.rockyAssembleHit;
	}
	
	public void OnCollisionEnter(Collision collision)
	{
		if(collision.gameObject.layer == 2 || collision.gameObject.layer == 16)
		{	
			// Speed is capped at 10 and scaled by 0.1, so volume runs 0 to 1. A speed of 7 plays
			// at 0.7, and speeds under 5 stay silent.
			float amt = collision.relativeVelocity.magnitude;
			
			if(amt > 10.0f)
				amt = 10.0f;
			
			amt *= 0.1f;

			if(amt >= 0.5f)
			{
				if(piece.isPlaying)
				{
				}
				else
				{
					piece.volume = amt;
					piece.Play();
				}
			}
			
		}
	}
}
