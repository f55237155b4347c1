/*
 * Finds the music and effect sprite components at startup, and hides the enclosing panel when an
 * object named Close is clicked.
 */
using UnityEngine;

public class SoundControl : MonoBehaviour {

    
    public Sprite MusicOn;
    public Sprite MusicOff;
    public Sprite EffectOn;
    public Sprite EffectOff;
    public GameObject music;
    public GameObject effect;
    public UI2DSprite music2DSprite;
    public UI2DSprite effect2DSprite;

    // Use this for initialization
    void Start () {
        // Sprites set in the Inspector are kept; otherwise music must be assigned or GetComponent
        // throws.
        if (music2DSprite == null) music2DSprite = music.GetComponent<UI2DSprite>();
        if (effect2DSprite == null) effect2DSprite = effect.GetComponent<UI2DSprite>();
    }

    void OnClick(GameObject g) {
        if (g.name == "Music") {
        }
        else if (g.name == "Effect")
        {
        }
        else if (g.name == "Close")
        {
            // Deactivates the grandparent, so Close must sit two levels below the panel root.
            g.transform.parent.parent.gameObject.SetActive(false);
        }
    }


}
