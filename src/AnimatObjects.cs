/*
 * Runs looping DOTween animations, chosen by inspector flags and started once from Start. One loop
 * blinks the object by swapping between two materials. One pulses animateArea between scale 1 and
 * animateValue. One raises animateObject to moveValue and snaps it back to zero. Each loop
 * restarts itself from the OnComplete callback of its last tween, so it keeps going for as long as
 * its tweens are allowed to finish.
 */
using DG.Tweening;
using UnityEngine;

public class AnimatObjects : MonoBehaviour
{
    [Header("Only use for blinking objects")] public bool blinking = true;
    private MeshRenderer blinkObject;
    public Material mat1;
    public Material mat2;
    [Header("Only use for animate Area")] public bool animatPointingArea;
    public GameObject anayEmptyGameObject;
    public GameObject animateArea;
    [Header("Animate Object up and down")] public bool animatUpDown;
    public GameObject animateObject;
    private float xValue = 1f;

    private float zValue = 1f;
    private float yValue = 1f;
    public float animateValue = 0.8f;
    public float moveValue = 0.44f;


    // Start is called before the first frame update
    private void Start()
    {
        // The starting scale is read before the blink loop begins, because the blink tweens scale
        // back to exactly this size; each step then acts as a 0.2-second timer rather than a
        // visible resize.
        this.xValue = GetComponent<Transform>().localScale.x;
        this.zValue = GetComponent<Transform>().localScale.z;
        this.yValue = GetComponent<Transform>().localScale.y;
        if (blinking)
            BlinkingObject();
        if (animatPointingArea)
            PointingArea();
        if (animatUpDown)
            AnimateUpDown();
        // This is assigned after BlinkingObject has started, which is still in time, because the
        // renderer is first read inside a callback 0.2 seconds later.
        blinkObject = GetComponent<MeshRenderer>();
    }

    public void BlinkingObject()
    {
        if (!blinking)
            return;
        gameObject.transform.DOScale(new Vector3(xValue, yValue, zValue), 0.2f).OnComplete(() =>
        {
            blinkObject.material = mat2;
            gameObject.transform.DOScale(new Vector3(xValue, yValue, zValue), 0.2f).OnComplete(() =>
                {
                    blinkObject.material = mat1;
                    BlinkingObject();
                }
            );
        });
    }

    private void PointingArea()
    {
        animateArea.transform.DOScale(1f, 0.2f).OnComplete(() =>
        {
            animateArea.transform.DOScale(animateValue, 0.2f).OnComplete(() => { PointingArea(); });
        });
    }

    private void AnimateUpDown()
    {
        animateObject.transform.DOLocalMoveY(moveValue, 1.5f).OnComplete(() =>
        {
            animateObject.transform.DOLocalMoveY(0f, 0f).OnComplete(() => { AnimateUpDown(); });
        });
    }
}
