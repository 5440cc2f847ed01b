/*
 * Moves the histogram container sideways with a short tween whose distance grows with the swipe
 * velocity, clamped between two x limits set through setLimit. Small helpers test an x value
 * against those limits, with a one-bar margin for the rebound checks.
 */
using UnityEngine;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using TouchScript.Gestures;

public class HistogramScroll : MonoBehaviour
{
    private const float lengthDelta = 0.75f;
	private const float duration = 0.5f;

	private float velocity;
    private int direction;

    private float timePressed;

    Tweener anim;

    public Vector3 limitLeft;
    public Vector3 limitRigth;

    public void setLimit(Vector3 left, Vector3 rigth)
    {
        this.limitLeft = left;
        this.limitRigth = rigth;
    }

    private void moveByAceleration()
    {
        // Velocities of 2 or less do nothing. Above that, the distance is velocity × 0.75, so a
        // velocity of 4 moves 3 units in the current direction.
        if (velocity > 2f)
        {
            float distance = velocity * lengthDelta;
            float xPos = transform.localPosition.x + distance * direction;

            // Moving in direction −1 stops at limitRigth.x, and any other direction stops at
            // limitLeft.x, so limitRigth.x is the lowest allowed x and limitLeft.x the highest.
            if (direction == -1)
            {
                xPos = (xPos < limitRigth.x) ? limitRigth.x : xPos;
            }
            else
            {
                xPos = (xPos > limitLeft.x) ? limitLeft.x : xPos;
            }

            Vector3 newLocalPosition = new Vector3(xPos, transform.localPosition.y, transform.localPosition.z);
            // The 0.5-second tween calls reboundAnimation when it completes.
            anim = HOTween.To(transform, duration, new TweenParms().Prop("localPosition", newLocalPosition).OnComplete(reboundAnimation));
        }
    }

    public void reboundAnimation()
    {

    }

    private bool rigthRebound(float x)
    {
        return x < (limitRigth.x + HistogramLogic.weigthBar);
    }

    private bool leftRebound(float x)
    {
        return x > (limitLeft.x - HistogramLogic.weigthBar);
    }


    private bool overLeft(float x)
    {
        return x >= limitLeft.x;
    }

    private bool overRigth(float x)
    {
        return x <= limitRigth.x;
    }
}
