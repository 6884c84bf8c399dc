/*
 * Drives a swipeable three-page tutorial strip. Pressing and dragging slides imageBlock
 * horizontally between 0 and -movementMargin. Releasing eases it to a page stop over about ten
 * frames. EnableTutorial resets all state and runs on every enable. OnDisable stops input
 * handling. Every frame, the strip offset is written to the Animator's Page float as a fraction
 * from 0 to 1.
 */
using UnityEngine;


public class TutorialScript : MonoBehaviour {

	public RectTransform imageBlock;

	/// <summary>
	/// Twice the strip width. The strip may slide from 0 to -movementMargin, with page stops at 0,
	/// -movementMargin/2 and -movementMargin.
	/// </summary>
	private float movementMargin;
	private bool touching;
	private float xPosition;
	private Vector2 lastAnchoredPosition;
	private Vector2 firstAnchoredPosition;
	private float lerpTime = 1f;
	private bool enabledNow;
	private bool moveBack;
	/// <summary>
	/// Counts held frames in which the pointer did not move. Reset to 0 on each press.
	/// </summary>
	private int delayTimer = 3;

    //when menu is activated
    void OnEnable()
    {
        EnableTutorial();
    }

    //everytime this page is opened
    public void EnableTutorial()
    {
        // The width is read on every enable, so a resized strip gets new page stops.
        movementMargin = 2f * imageBlock.rect.width;
        touching = false;
        xPosition = 0f;
        lerpTime = 1f;
        imageBlock.anchoredPosition = new Vector2(0f, imageBlock.anchoredPosition.y);
        lastAnchoredPosition = imageBlock.anchoredPosition;
        firstAnchoredPosition = imageBlock.anchoredPosition;
        enabledNow = true;
    }


    void OnDisable()
    {
		enabledNow = false;	
	}

	void Update () {
        if (enabledNow) {
            if (Input.GetMouseButtonDown(0))
            {
                touching = true;
                xPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition).x;
                firstAnchoredPosition = imageBlock.anchoredPosition;
                lerpTime = 1f;
                delayTimer = 0;
                moveBack = false;
            }

            if (touching)
            {
                float _xPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition).x;

                // Dragging applies only while the strip is at or left of 0. Each frame it moves by
                // the pointer's world-space x change since the last frame, then is clamped to
                // [-movementMargin, 0].
                if (imageBlock.anchoredPosition.x <= 0)
                {
                    if (imageBlock.anchoredPosition.x >= -movementMargin)
                    {
                        imageBlock.anchoredPosition = new Vector2(imageBlock.anchoredPosition.x - (xPosition - _xPosition), imageBlock.anchoredPosition.y);
                        if (imageBlock.anchoredPosition.x > 0f)
                        {
                            imageBlock.anchoredPosition = new Vector2(0f, imageBlock.anchoredPosition.y);
                        }
                        else if (imageBlock.anchoredPosition.x < -movementMargin)
                        {
                            imageBlock.anchoredPosition = new Vector2(-movementMargin, imageBlock.anchoredPosition.y);
                        }
                    }
                }

                // Once more than five held frames without pointer movement have been counted since
                // the press, moveBack makes the release snap to the nearest stop instead of
                // following the swipe direction.
                if (_xPosition == xPosition){
                    delayTimer++;
                    if (delayTimer > 5){
                        moveBack = true;
                    }
                }


                xPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition).x;
            }


            
            if (Input.GetMouseButtonUp(0))
            {
                if (touching){
                    // A release starts the ease from lastAnchoredPosition, with lerpTime rising by
                    // 0.1 per frame.
                    lastAnchoredPosition = imageBlock.anchoredPosition;
                    lerpTime = 0f;
                }
                touching = false;
            }

            if (lerpTime < 1f)
            {
                lerpTime += 0.1f;
                if (!touching)
                {
					if (moveBack){
	                    // Nearest-stop snap. With movementMargin 800, a release at -300 is not
	                    // above -200 but is above -600, so the strip eases to -400.
	                    if (lastAnchoredPosition.x > -movementMargin / 4f){
	                        imageBlock.anchoredPosition = Vector2.Lerp(lastAnchoredPosition, new Vector2(0f, imageBlock.anchoredPosition.y), lerpTime);
	                    }
	                    else if (lastAnchoredPosition.x > -(3f * movementMargin) / 4f){
	                        imageBlock.anchoredPosition = Vector2.Lerp(lastAnchoredPosition, new Vector2(-movementMargin / 2f, imageBlock.anchoredPosition.y), lerpTime);
	                    } 
	                    else {
	                         imageBlock.anchoredPosition = Vector2.Lerp(lastAnchoredPosition, new Vector2(-movementMargin, imageBlock.anchoredPosition.y), lerpTime);
	                    }
					} 
                    else if (firstAnchoredPosition.x > lastAnchoredPosition.x){
                        if (lastAnchoredPosition.x > -movementMargin / 2)
                        {
                            imageBlock.anchoredPosition = Vector2.Lerp(lastAnchoredPosition, new Vector2(-movementMargin / 2, imageBlock.anchoredPosition.y), lerpTime);
                        }
                        else
                        {
                            imageBlock.anchoredPosition = Vector2.Lerp(lastAnchoredPosition, new Vector2(-movementMargin, imageBlock.anchoredPosition.y), lerpTime);
                        }
                    }
                    else if (firstAnchoredPosition.x < lastAnchoredPosition.x){
                        if (lastAnchoredPosition.x > -movementMargin / 2)
                        {
                            imageBlock.anchoredPosition = Vector2.Lerp(lastAnchoredPosition, new Vector2(0f, imageBlock.anchoredPosition.y), lerpTime);
                        }
                        else
                        {
                            imageBlock.anchoredPosition = Vector2.Lerp(lastAnchoredPosition, new Vector2(-movementMargin / 2, imageBlock.anchoredPosition.y), lerpTime);
                        }
                    }
                }
            }
    	}
        
		// Page is 0 at the first stop, 0.5 at the middle and 1 at the last; for example, -400 /
		// -800 = 0.5. This line runs even when enabledNow is false.
		GetComponent<Animator>().SetFloat ("Page", imageBlock.anchoredPosition.x / -movementMargin);

	}
}
