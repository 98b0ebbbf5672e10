/*
 * Keeps an object turned toward the scratch wrapper, holds its TopShadow child five units above it
 * looking straight down, and plays a blink or lid-up animation at random intervals.
 */
using UnityEngine;

public class LookAtScratch_script : MonoBehaviour {
    protected Transform scratchTrans;
    protected Transform camTrans;
    
    protected float nextBlink;
    
    
    /////////////////////////////////
	
    private void Start () {
        if ( GB.scratchWrapper == null )
            { GB.scratchWrapper = GameObject.Find( "ScratchWrapper" ); }
    
        scratchTrans = GB.scratchWrapper.transform;
        
        // find the topshadow child
        foreach ( Transform trans in transform ) {
            if ( trans.gameObject.name == "TopShadow" )
                { camTrans = trans; }
        }
        
        // The first blink comes 20 to 28 seconds after start, and later blinks come every 4 to 10
        // seconds.
        nextBlink = Time.time + 20f + 8f * Random.value;

        // Once makes each crossfaded clip play a single time instead of looping.
        animation.wrapMode = WrapMode.Once;
    }
    
    /////////////////////////////////
	
    private void Update () {
        
        Vector3 posForCamera = transform.position + Vector3.up * 5;
        
        // Turns toward the wrapper each frame, then places TopShadow five units up, pointing
        // straight down, so its transform does not follow that rotation.
        transform.LookAt( scratchTrans.position );
        camTrans.position = posForCamera;
        camTrans.rotation = Quaternion.Euler( 90f, 0f, 0f );
        
        // if time to blink
        if ( Time.time > nextBlink ) {
            
            // do the hokey pokey to determine when next blink happens
            nextBlink = Time.time + 4f + 6f * Random.value;
            
            // 90% normal blink
            if ( Random.value > 0.1f )
                { animation.CrossFade( "blink" );}
            // 10% default, eyelids up, expression
            else
                { animation.CrossFade( "lid up" ); }
        }
    }
}
