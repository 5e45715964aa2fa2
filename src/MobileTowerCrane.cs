/*
 * Operates a mobile tower crane from four public state fields, where 1 and -1 move a part and any
 * other value leaves it still. Each physics step the hook is moved onto followPoint, and the audio
 * source is enabled while any state is 1 or -1. Each active state nudges one part (body yaw, boom
 * pitch, boom extension or rope length), and each is held between limits. Entering a "Destroyer"
 * or "GameOver" trigger ends the game, and setting stop freezes all of it.
 */
using UnityEngine;

public class MobileTowerCrane : MonoBehaviour
{
    [Header("Basic Mobile Tower Crane Controlls")]
    public Transform body;
    public Transform lBow;
    public float minBody;
    public float maxBody;
    public float minLBow;
    public float maxLBow;

    [Header("Basic Mobile Tower Crane Controlls")]
    private float angle;

    public int StateBody;
    public int StateLBow;
    public int StateExtexShrink;
    public int DownUpStat;
    public AudioSource audioSource;
    public GameObject operatingControls;

    public GameObject extendPart1;
    public GameObject extendPart2;

    public GameObject rope;
    private float ropeScaleY = 0.005611429f;
    public GameObject hook;
    public Transform followPoint;

    public bool stop = false;

    void Start ()
    {
        // On level 4 the controls stay hidden until MilkTanker switches to the crane and turns
        // them on.
        if (Preferences.Instance.Level == 4)
            operatingControls.SetActive(false);
        else
            operatingControls.SetActive(true);
    }

    void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.name == "Destroyer")
            FindObjectOfType<GameManager>().GameOver();
        else
        {
            if (other.gameObject.name == "GameOver")
                FindObjectOfType<GameManager>().GameOver();
        }
    }

    void FixedUpdate ()
    {
        if (!stop)
        {
            // Copying the follow point every step keeps the hook moving with followPoint whatever
            // the body and boom do.
            hook.transform.position = followPoint.transform.position;
            hook.transform.rotation = followPoint.transform.rotation;

            rope.transform.rotation = new Quaternion(0, rope.transform.rotation.y, 0, 0);

            if (StateBody == 1 || StateBody == -1 || StateLBow == 1 || StateLBow == -1 || StateExtexShrink == 1 || StateExtexShrink == -1 || DownUpStat == 1 || DownUpStat == -1)
                audioSource.enabled = true;
            else
                audioSource.enabled = false;

            switch (StateBody)
            {
                case 1:
                    angle = body.transform.localEulerAngles.y;
                    // localEulerAngles reports 0 to 360, so angles above 180 are shifted to
                    // negative. For example, 350 becomes -10, which then compares correctly
                    // against a negative minBody.
                    angle = (angle > 180) ? angle - 360 : angle;
                    if (angle < maxBody)
                        body.transform.localEulerAngles += new Vector3(0, 0.4f, 0);
                    break;
                case -1:
                    angle = body.transform.localEulerAngles.y;
                    angle = (angle > 180) ? angle - 360 : angle;
                    if (angle > minBody)
                        body.transform.localEulerAngles -= new Vector3(0, 0.4f, 0);
                    break;
            }
            switch (StateLBow)
            {
                case 1:
                    angle = lBow.transform.localEulerAngles.z;
                    angle = (angle > 180) ? angle - 360 : angle;
                    if (angle < maxLBow)
                        lBow.transform.localEulerAngles += new Vector3(0, 0, 0.3f);
                    break;
                case -1:
                    angle = lBow.transform.localEulerAngles.z;
                    angle = (angle > 180) ? angle - 360 : angle;
                    if (angle > minLBow)
                        lBow.transform.localEulerAngles -= new Vector3(0, 0, 0.3f);
                    break;
            }

            switch (StateExtexShrink)
            {
                case 1:
                    // Extension is bounded by extendPart1's local x, between -0.08088288 and 0;
                    // both parts move together at one unit per second.
                    if (extendPart1.transform.localPosition.x < 0)
                    {
                        extendPart1.transform.Translate(Vector3.back * Time.deltaTime);
                        extendPart2.transform.Translate(Vector3.back * Time.deltaTime);
                    }
                    break;
                case -1:
                    if (extendPart1.transform.localPosition.x > -0.08088288f)
                    {
                        extendPart2.transform.Translate(Vector3.forward * Time.deltaTime);
                        extendPart1.transform.Translate(Vector3.forward * Time.deltaTime);
                    }
                    break;
            }
            // The rope's y scale is kept between 0.005611429 and 0.008782783 in steps of 0.0001,
            // about 32 steps end to end.
            if (DownUpStat == 1)
            {
                // DownUpStat 1 shrinks the rope scale and -1 grows it. Example: from 0.005611429,
                // one -1 step gives 0.005711429.
                if (ropeScaleY <= 0.005611429f)
                    return;

                ropeScaleY -= 0.0001f;
                rope.transform.localScale = new Vector3(rope.transform.localScale.x, Mathf.Abs(ropeScaleY), rope.transform.localScale.z);
            }
            if (DownUpStat == -1)
            {
                if (ropeScaleY >= 0.008782783f)
                    return;

                ropeScaleY += 0.0001f;
                rope.transform.localScale = new Vector3(rope.transform.localScale.x, Mathf.Abs(ropeScaleY), rope.transform.localScale.z);
            }
        }
    }
}
