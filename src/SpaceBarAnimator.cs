/*
 * Blinks the spacebar prompt by swapping the Image sprite between the default and pressed versions
 * every secondsPerFrame seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpaceBarAnimator : MonoBehaviour {

    public Sprite spacebarDefault;
    public Sprite spacebarDown;
    public float secondsPerFrame;
    float loopTime;
    /// <summary>
    /// 0 means the default sprite is showing, so the next swap shows the pressed one.
    /// </summary>
    int animState;

    // Use this for initialization
    void Start () {
        loopTime = secondsPerFrame;
        animState = 0;
	}
	
	// Update is called once per frame
	void Update () {

        loopTime -= Time.deltaTime;       
        if (loopTime <= 0)
        {
            var spaceImage = GetComponent<Image>();

            if(animState == 0)
            {
                spaceImage.sprite = spacebarDown;
                animState = 1;
            }
            else
            {
                spaceImage.sprite = spacebarDefault;
                animState = 0;
            }

            // The timer is reset rather than carried over, so any leftover frame time is dropped.
            loopTime = secondsPerFrame;
        }

        
    }
}
