/*
 * Plays a random stone bounce sound when this body hits something, at most once per 0.2 s, and
 * sets a collided flag after any collision at or below height 5. The shared clips come from WA.S,
 * and startTime serves as both the load time and the time of the last sound played.
 */
using UnityEngine;
public class BlockCollision_Cell_script : MonoBehaviour {
    public float startTime;
    public bool collided;
    public BlockCollision_Cell_script() {
    }
    /** @brief This function is called when the script instance is being loaded.
      */
    public void Awake() {
        // Because the timer starts at load, a collision within the first 0.2 s after loading plays
        // no sound.
        startTime = Time.time;
        collided = false;
    }
    /** @brief Called when the collider has made contact with another collider.
      */
    public void OnCollisionEnter(Collision collisionInfo) {
        // Integer Random.Range excludes its upper bound, so rboun runs from 0 to 9 and every value
        // has a case below; the first clip only serves as the switch's default.
        int rboun = Random.Range(0, 10);
        AudioClip roundSound = WA.S.stoneBounce1Asset;
        switch (rboun) {
            case 0: {
                roundSound = WA.S.stoneBounce1Asset;
            }
            break;
            case 1: {
                roundSound = WA.S.stoneBounce2Asset;
            }
            break;
            case 2: {
                roundSound = WA.S.stoneBounce3Asset;
            }
            break;
            case 3: {
                roundSound = WA.S.stoneBounce4Asset;
            }
            break;
            case 4: {
                roundSound = WA.S.stoneBounce5Asset;
            }
            break;
            case 5: {
                roundSound = WA.S.stoneBounce6Asset;
            }
            break;
            case 6: {
                roundSound = WA.S.stoneBounce7Asset;
            }
            break;
            case 7: {
                roundSound = WA.S.stoneBounce8Asset;
            }
            break;
            case 8: {
                roundSound = WA.S.stoneBounce9Asset;
            }
            break;
            case 9: {
                roundSound = WA.S.stoneBounce10Asset;
            }
            break;
        }
        // Only a played sound resets the timer. If the last sound was at 10.0, contacts at 10.1
        // and 10.15 are silent, and one at 10.25 plays and moves the timer to 10.25.
        if (Time.time - startTime > 0.2f) {
            AudioSource.PlayClipAtPoint(roundSound, collisionInfo.contacts[0].point, 1.0f);
            startTime = Time.time;
        }
        // Nothing here clears the flag, so it stays true after the first low collision.
        if (transform.position.y <= 5) {
            collided = true;
        }
    }
}
