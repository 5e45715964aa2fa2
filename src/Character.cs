/*
 * Moves the on-foot character through a level's tasks by reacting to its triggers and collisions.
 * Touching a cow removes its HUD and, under GameManager's screen blink, hands play over to the
 * cow-side objects through SecondLevel. Touching a PickAble object while empty-handed carries it
 * with tweened hand points, and entering a ForagePos trigger while carrying sets it down. The
 * fifth placement switches play to the trailer and destroys this character. A Rigidbody drag of
 * 100 and a disabled ThirdPersonUserControl hold the character still during each pick or place
 * tween, and the picked flag keeps a pick and a place from overlapping.
 */
using DG.Tweening;
using UnityEngine;

public class Character : MonoBehaviour
{
    public GameObject controls;
    public GameObject baltiMilk;
    public GameObject hideObject;
    public GameObject pickObejctParent;

    private GameObject activeObject;
    private bool picked;
    private Transform foragePlacePos;
    /// <summary>
    /// Counts the loads set down by PlaceForage; reaching 5 ends the carrying task.
    /// </summary>
    private int count;

    [Header("Pick forage")] public Transform foragePosition;

    public Transform leftInit;
    public Transform rightInit;
    public Transform leftFinal;
    public Transform rightFinal;
    public Transform rightHold;
    public Transform leftHold;
    public GameObject leftHandPoint;
    public GameObject rightHandPoint;
    private GameObject pickObject;

    [Header("Switch to Trailer")] public GameObject trailer;

    public Transform trailerPos;
    public GameObject driveControls;
    public GameObject hideObject7;
    public GameObject activeObjects7;


    // Start is called before the first frame update
    private void Start()
    {
        controls.SetActive(true);
    }
    
    private void OnTriggerEnter(Collider other)
    {
        // The cow's child 1 holds its bl_Hud and child 0 is the object SwitchNow turns on; the
        // 1.5-second Invoke lets the blink cover the swap.
        if (other.gameObject.tag == "Cow")
        {
            Destroy(other.gameObject.GetComponent<BoxCollider>());
            other.gameObject.transform.GetChild(1).gameObject.GetComponent<bl_Hud>().Hide();
            other.gameObject.transform.GetChild(1).gameObject.SetActive(false);
            other.gameObject.GetComponent<BoxCollider>().enabled = false;
            GameObject.FindObjectOfType<GameManager>().BlinkingScreen();
            activeObject = other.gameObject.transform.GetChild(0).gameObject;
            Invoke("SwitchNow", 1.5f);
        }

        // A ForagePos marker counts only while a load is held. PlaceForage reads the marker's
        // transform at once, before the deferred Destroy removes it, and destroying the marker
        // stops it from taking a second load.
        if (other.gameObject.name == "ForagePos" && picked)
        {
            foragePlacePos = other.transform;
            PlaceForage();
            picked = false;
            Destroy(other.gameObject);
        }
        else if (other.gameObject.name == "GameOver")
        {
            // This runs only when the ForagePos test above failed, since the else chains to that
            // test.
            GameObject.FindObjectOfType<GameManager>().GameOver();
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        // Hitting a Barrel or Car turns off its child 0 and sends 100 to ProgressBar.Progress.
        if (collision.gameObject.name == "Barrel" || collision.gameObject.name == "Car")
        {
            collision.gameObject.transform.GetChild(0).gameObject.SetActive(false);
            GameObject.FindObjectOfType<ProgressBar>().Progress(100);
        }
        else if (collision.gameObject.tag == "PickAble" && !picked)
        {
            // The load's collider is removed and its tag cleared so it can't be picked again once
            // picked resets; drag 100 pins the character while PickForage's tweens run.
            Destroy(collision.gameObject.GetComponent<BoxCollider>());
            pickObject = collision.gameObject;
            PickForage();
            gameObject.GetComponent<Rigidbody>().drag = 100;
            picked = true;
            collision.gameObject.tag = "Untagged";
        }
    }

    /// <summary>
    /// Hides this level's objects, shows the cow-side ones, calls SecondLevel.BackToCharacter, and
    /// only then deactivates this character.
    /// </summary>
    private void SwitchNow()
    {
        hideObject.SetActive(false);
        activeObject.SetActive(true);
        baltiMilk.SetActive(true);
        GameObject.FindObjectOfType<SecondLevel>().BackToCharacter();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// The hands reach the final points over 1 second, then move to the hold points while the load
    /// moves and rotates onto foragePosition over 1.3 seconds. Only when that rotation ends is the
    /// load parented to the character and control given back, so it isn't carried while still
    /// tweening.
    /// </summary>
    private void PickForage()
    {
        GetComponent<UnityStandardAssets.Characters.ThirdPerson.ThirdPersonUserControl>().enabled = false;
        leftHandPoint.transform.DOMove(leftFinal.transform.position, 1f);
        rightHandPoint.transform.DOMove(rightFinal.transform.position, 1f).OnComplete(() =>
        {
            leftHandPoint.transform.DOMove(leftHold.transform.position, 1f);
            rightHandPoint.transform.DOMove(rightHold.transform.position, 1f);
            pickObject.transform.DOMove(foragePosition.transform.position, 1.3f);
            pickObject.transform.DORotate(foragePosition.transform.eulerAngles, 1.3f).OnComplete(() =>
            {
                pickObject.transform.parent = gameObject.transform;
                GetComponent<Rigidbody>().drag = 0;
                GetComponent<UnityStandardAssets.Characters.ThirdPerson.ThirdPersonUserControl>().enabled = true;
            });
        });
    }

    /// <summary>
    /// Reverses PickForage. When the hands reach the final points, the load is moved under
    /// pickObejctParent and pickObject is cleared for the next pick. When the hands are back at the
    /// start points, progress is reported and count rises; at count 5 the blink plays and
    /// SwitchToTrailer follows 1.5 seconds later.
    /// </summary>
    private void PlaceForage()
    {
        GetComponent<UnityStandardAssets.Characters.ThirdPerson.ThirdPersonUserControl>().enabled = false;
        GetComponent<Rigidbody>().drag = 100;
        pickObject.transform.DOMove(foragePlacePos.transform.position, 1f);
        pickObject.transform.DORotate(foragePlacePos.transform.eulerAngles, 1f);
        leftHandPoint.transform.DOMove(leftFinal.transform.position, 1f);
        rightHandPoint.transform.DOMove(rightFinal.transform.position, 1f).OnComplete(() =>
        {
            pickObject.transform.parent = pickObejctParent.transform;
            pickObject = null;
            leftHandPoint.transform.DOMove(leftInit.transform.position, 1f);
            rightHandPoint.transform.DOMove(rightInit.transform.position, 1f).OnComplete(() =>
            {
                GetComponent<Rigidbody>().drag = 0;
                GameObject.FindObjectOfType<ProgressBar>().Progress(100);
                GetComponent<UnityStandardAssets.Characters.ThirdPerson.ThirdPersonUserControl>().enabled = true;
                count++;
                if (count >= 5)
                {
                    GameObject.FindObjectOfType<GameManager>().BlinkingScreen();
                    Invoke("SwitchToTrailer", 1.5f);
                }
            });
        });
    }

    /// <summary>
    /// Puts the trailer at trailerPos and gives it control, points the HUD manager at the main
    /// camera, and hides the foot controls. It then destroys this character, so it runs once.
    /// </summary>
    private void SwitchToTrailer()
    {
        Destroy(hideObject7);
        activeObjects7.SetActive(true);
        GameObject.FindObjectOfType<MissionAI>().txtStory.text = "Drive to the Dairy farm";
        GameObject.FindObjectOfType<MissionAI>().ShowBriefening();
        driveControls.SetActive(true);
        trailer.SetActive(true);
        trailer.GetComponent<RCC_CarControllerV3>().canControl = true;
        trailer.transform.position = trailerPos.transform.position;
        trailer.transform.rotation = trailerPos.transform.rotation;
        GameObject.FindObjectOfType<bl_Hud>().Show();
        GameObject.FindObjectOfType<bl_HudManager>().LocalPlayer = GameObject.FindGameObjectWithTag("MainCamera").transform;
        controls.SetActive(false);
        Destroy(gameObject);
    }
}
