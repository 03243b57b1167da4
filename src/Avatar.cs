/*
 * Shows a face texture inside a framed avatar and keeps its three layers in a fixed draw order.
 */
using UnityEngine;

public class Avatar : MonoBehaviour
{
    [SerializeField]
    UITexture texture;

    [SerializeField]
    UISprite frame;
    UISprite background;

    public void ClearFace()
    {
        gameObject.SetActive(false);
        texture.mainTexture = null;
    }

    public void SetDepth(int depth)
    {
        if (frame == null)
        {
            frame = GetComponent<UISprite>();
        }
        
        // The Background child is looked up by name on every call. The layers are stacked at
        // depth, depth+1 and depth+2, so the frame draws over the face and the face over the
        // background.
        background = transform.FindChildByName("Background").GetComponent<UISprite>();
        
        background.depth = depth;
        texture.depth = depth + 1;
        frame.depth = depth + 2;
    }

    public void SetFace(Texture texture)
    {
        if (texture == null)
        {
            // A null texture hides only the face, and the avatar itself is still shown.
            this.texture.gameObject.SetActive(false);
        }
        else
        {
            this.texture.gameObject.SetActive(true);
            this.texture.mainTexture = texture;
        }

        gameObject.SetActive(true);
    }
}
