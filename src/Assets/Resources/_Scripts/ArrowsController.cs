/*
 * Blinks two arrow sprites in turn: a coroutine started from Start loops forever, showing and
 * hiding the vertical pair a set number of times, then the horizontal pair as often, and
 * repeating.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ArrowsController : MonoBehaviour {

    public exSprite ArrowsVertical;
    public exSprite ArrowsHorizontal;

    //How many times in sequence shows arrows in vertical or horisontal state
    public int maxOnePairArrowsShowCount = 3;

    void Start()
    {
        StartCoroutine ( ControlArrows() );
    }

 // Update is called once per frame
 void Update () {
	
	}

    //Arrows blinking 
     IEnumerator ControlArrows()
    {
        int showCount = 0;
        bool vertical = true;
        float pauseTime = 0.5f;
        // Read once when the coroutine starts, so later edits to the field do not change the
        // running loop.
        int maxShowCount = maxOnePairArrowsShowCount;

        while (true)
        {
            if (vertical)
            {
             
                ArrowsVertical.gameObject.SetActiveRecursively(true);
                yield return 0;
                // Each state lasts one frame plus half a second, so one blink takes about a
                // second.
                yield return new WaitForSeconds(pauseTime);

                ArrowsVertical.gameObject.SetActiveRecursively(false);
                yield return 0;
                yield return new WaitForSeconds(pauseTime);

                showCount++;
                // With the default of 3, pairs switch about every three seconds; a limit of zero
                // or less never matches, so the pair never switches.
                if (showCount == maxShowCount)
                {
                    showCount = 0;
                    vertical = false;
                }
            }
            else
            {
                ArrowsHorizontal.gameObject.SetActiveRecursively(true);
                yield return 0;
                yield return new WaitForSeconds(pauseTime);

                ArrowsHorizontal.gameObject.SetActiveRecursively(false);
                yield return 0;
                yield return new WaitForSeconds(pauseTime);

                showCount++;
                if (showCount == maxShowCount)
                {
                    showCount = 0;
                    vertical = true;
                }
            }
        }
    }
}
