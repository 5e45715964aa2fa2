/*
 * Moves a crane in FixedUpdate from three state fields: StateRotatPart turns rotatPart about local
 * Y, StateScroll slides scrollPart along local Z, and DownUpStat changes the rope's Y scale.
 * FreakManager sets the two axis states every frame, and the pointer handlers below set the rope
 * state. While stop is false, the hook and base1 are pinned to their anchor transforms every step;
 * setting stop, as Hook does during a pick, freezes all this motion. The audio source plays
 * whenever any state is 1 or -1.
 */
using System.Collections;
using UnityEngine;

public class CranController : MonoBehaviour
{
    [Header("Basic Excvator Controlls")] public Transform rotatPart;

    public Transform scrollPart;

    public float minRotatePart;
    public float maxRotatePart;
    public float minScroll;
    public float maxScroll;

    /// <summary>
    /// Expected values are -1, 0 and 1; any other value moves nothing and leaves the sound off.
    /// </summary>
    public int StateRotatPart;
    public int StateScroll;

    public GameObject controls;
    public GameObject rope;
    public GameObject hook;
    public Transform position;
    public Transform hookPosition;

    public AudioSource audioSource;

    public GameObject base1;
    public Transform basePoint;
    private float angle;

    private float ropeScaleY = 9f;
    public bool stop;

    public int DownUpStat;
    private bool moveDown;
    private bool moveUp;

    private void Start()
    {
        controls.SetActive(true);
    }

    private void FixedUpdate()
    {
        if (StateRotatPart == 1 || StateRotatPart == -1 || StateScroll == 1 || StateScroll == -1 ||
            DownUpStat == 1 || DownUpStat == -1)
            audioSource.enabled = true;
        else
            audioSource.enabled = false;

        if (!stop)
        {
            hook.transform.position = hookPosition.transform.position;
            base1.transform.position = basePoint.transform.position;
            switch (StateRotatPart)
            {
                case 1:
                    angle = rotatPart.transform.localEulerAngles.y;
                    // Unity reports the angle in 0 to 360, so it is mapped to a signed range
                    // before the limit test: 350 becomes -10 and is compared with minRotatePart.
                    // Each physics step turns 0.4 degrees.
                    angle = angle > 180 ? angle - 360 : angle;
                    if (angle < maxRotatePart)
                        rotatPart.localEulerAngles += new Vector3(0f, .4f, 0f);
                    break;
                case -1:
                    angle = rotatPart.transform.localEulerAngles.y;
                    angle = angle > 180 ? angle - 360 : angle;
                    if (angle > minRotatePart)
                        rotatPart.localEulerAngles -= new Vector3(0f, .4f, 0f);
                    break;
            }

            switch (StateScroll)
            {
                case 1:
                    // The part slides 5 units per second in local space between local z 4 and
                    // 55.86. At a limit, the return leaves FixedUpdate, so rope input in that step
                    // is ignored while the scroll is held against its end.
                    if (scrollPart.transform.localPosition.z >= 55.860f)
                        return;

                    scrollPart.transform.Translate(Vector3.forward * Time.deltaTime * 5);

                    break;

                case -1:
                    if (scrollPart.transform.localPosition.z <= 4f)
                        return;
                    scrollPart.transform.Translate(-Vector3.forward * Time.deltaTime * 5);
                    break;
            }

            if (DownUpStat == 1)
            {
                // The rope's Y scale starts at 9, stays between about 0.1 and 10.616, and changes by
                // 0.05 per step.
                if (ropeScaleY <= -0.01f + 0.11f)
                    return;
                ropeScaleY -= 0.05f;
                rope.transform.localScale = new Vector3(rope.transform.localScale.x, Mathf.Abs(ropeScaleY), rope.transform.localScale.z);
            }

            if (DownUpStat == -1)
            {
                if (ropeScaleY >= 10.61559f)
                    return;
                ropeScaleY += 0.05f;
                rope.transform.localScale = new Vector3(rope.transform.localScale.x, Mathf.Abs(ropeScaleY), rope.transform.localScale.z);
            }
        }
    }

    /// <summary>
    /// Clears stop after two seconds, which lets FixedUpdate move the parts again.
    /// </summary>
    IEnumerator WaitToTrue()
    {
        yield return new WaitForSeconds(2);
        stop = false;
    }
    /// <summary>
    /// A press sets DownUpStat to 1, which shrinks the rope scale, or to -1, which grows it; a
    /// release sets 0, which stops the rope and its share of the sound.
    /// </summary>
    public void DownPointerDown()
    {
        DownUpStat = 1;
    }

    public void DownPointerUp()
    {
        DownUpStat = 0;
    }

    public void UpPointerDown()
    {
        DownUpStat = -1;
    }

    public void UpPointerUp()
    {
        DownUpStat = 0;
    }
}
