/*
 * Picks the loading texture whose width-to-height ratio is closest to the main camera's aspect and
 * puts it on this renderer's material.
 */
using UnityEngine;

public class LoadingBackground : MonoBehaviour
{
    [SerializeField] private Texture[] textures;
    [SerializeField] private Texture webTexture; 

    void Start()
    {
        float aspect = Camera.main.aspect;
        float minDifference = float.MaxValue;
        Texture selectedTexture = null;

        foreach (Texture texture in textures)
        {
            float textureAspect = texture.width / (float)texture.height;

            // minDifference holds the best aspect found so far. Starting at float.MaxValue lets
            // the first texture always win, and the <= lets a later texture with an equal gap
            // replace it.
            if (Mathf.Abs(textureAspect - aspect) <= Mathf.Abs(minDifference - aspect))
            {
                minDifference = textureAspect;
                selectedTexture = texture;
            }
        }
        GetComponent<Renderer>().material.mainTexture = selectedTexture;
    }
}
