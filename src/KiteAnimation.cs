/*
 * Sways a kite back and forth along the translation vector and tilts it around z at each turn.
 * Animate runs for the component's lifetime and drives the position. Near each end of a sweep it
 * asks Rotate for a tilt, which runs as a separate coroutine, one tilt at a time.
 */
using UnityEngine;
using System.Collections;

public class KiteAnimation : MonoBehaviour {

    [SerializeField] private Vector3 translation;
    [SerializeField] private float rotation = 10f;
    [SerializeField] private float translationSpeed = 1f;
    [SerializeField] private float rotationSpeed = 1f;
    
    private IEnumerator rotateEnumerator;
    private int lastMultiplier;
    
    private IEnumerator Animate() {
        var deltaTime = 0f;
        int multiplier = 1;
        
        var defaultPosition = transform.localPosition;
        
        while(true) {
            // deltaTime ramps from 0 to 1 and back at translationSpeed per second, so a speed of 1
            // gives about one second each way; only the x and y of translation are used.
            deltaTime += Time.deltaTime * translationSpeed * multiplier;
            transform.localPosition = defaultPosition.Add((Vector2)(translation * deltaTime));
            
            // Tilts are requested once deltaTime passes 0.6 on the way out and once it drops below
            // 0.4 on the way back, ahead of each turn.
            if((deltaTime > 0.6f && multiplier == 1) || (deltaTime < 0.4f && multiplier == -1))
                Rotate(multiplier);
            
            if(deltaTime > 1f) {
                multiplier = -1;
            }
            else if(deltaTime < 0f) {
                multiplier = 1;
            }
            
            yield return null;
        }
    }
    
    private void Rotate(int multiplier) {
        if(rotateEnumerator == null) {
            // lastMultiplier starts at 0, so the first outward request tilts; after that each
            // direction tilts once until it reverses, and requests made while a tilt is running
            // are dropped.
            if(multiplier == lastMultiplier) return;
            
            lastMultiplier = multiplier;
            
            rotateEnumerator = RotateCoroutine(multiplier);
            StartCoroutine(rotateEnumerator);
        }
    }
    
    private IEnumerator RotateCoroutine(int multiplier) {
        var deltaTime = 0f;
        
        var defaultRotation = transform.localEulerAngles.z;
        
        do {
            deltaTime += Time.deltaTime * rotationSpeed;
            
            // Turns z from its starting angle by rotation times multiplier over 1/rotationSpeed
            // seconds; with 10 and 1, that is +10 degrees in about a second on the way out and -10
            // on the way back.
            transform.SetLocalEulerZ(defaultRotation + (rotation * deltaTime * multiplier));
            
            yield return null;
        } while(deltaTime < 1);
        
        rotateEnumerator = null;
    }
    
    private void Start() {
        StartCoroutine(Animate());
    }
}
