/*
 * Handles the milk tanker's load and its arrival, with each step chosen by
 * Preferences.Instance.Level. Start swaps which load is visible, and entering a "Destination"
 * trigger advances the shared ProgressBar. On levels 4 and 6 arrival also blinks the screen. After
 * 1.5 seconds it hands play to another object and destroys the tanker.
 */
using UnityEngine;

public class MilkTanker : MonoBehaviour {
    public GameManager GM;
    public ProgressBar PB;

    public GameObject tank;
    public GameObject trailer;
    public GameObject cage;
    public GameObject wood;

    [Header("Switch to Mobile Crane")]
    public GameObject mobileCran;
    public GameObject activeObjects;
    public GameObject hideObjects;
    public GameObject activeForSix;
    public GameObject camTarget;

    void Start () {
        // Level 4 carries the trailer with wood and level 6 the cage in place of the tank; other
        // levels keep whatever the scene enabled.
        if (Preferences.Instance.Level == 4)
        {
            tank.SetActive(false);
            trailer.SetActive(true);
            wood.SetActive(true);
        }
        else if (Preferences.Instance.Level == 6)
        {
            tank.SetActive(false);
            cage.SetActive(true);
        }

        if (Preferences.Instance.Level == 3)
            GetComponent<Rigidbody>().drag = 200;
    }

    void OnTriggerEnter (Collider other)
    {
        if(other.gameObject.tag == "Destination")
        {
            // High drag brings the tanker to a stop, and removing the trigger stops a second pass
            // from counting again.
            GetComponent<Rigidbody>().drag = 100;
            Destroy(other.gameObject);
            FindObjectOfType<bl_Hud>().Hide();
            if (Preferences.Instance.Level == 1 || Preferences.Instance.Level == 3)
                PB.Progress(100);
            else if (Preferences.Instance.Level == 4)
            {
                GM.BlinkingScreen();
                // Invoke looks the method up by its string name, so renaming SwitchToMobileCrane
                // silently stops the handover.
                Invoke("SwitchToMobileCrane", 1.5f);
                PB.Progress(100);
            }
            else if(Preferences.Instance.Level == 6)
            {
                PB.Progress(100);
                GM.BlinkingScreen();
                Invoke("SwitchToAnimals", 1.5f);
         
            }
            else if (Preferences.Instance.Level == 8)
                PB.Progress(100);

        }
        else
        {
            if(other.gameObject.name == "GameOver")
                FindObjectOfType<GameManager>().GameOver();
        }
    }

    void SwitchToAnimals()
    {
        activeForSix.SetActive(true);
        FindObjectOfType<com.ootii.Cameras.CameraController>().Anchor = camTarget.transform;
        // SixthLevel.WaitToComplete adds one more progress step ten seconds later, so level 6 gets
        // two Progress calls from this path.
        FindObjectOfType<SixthLevel>().WaitToComplete();
        Destroy(this.gameObject);
    }

    void SwitchToMobileCrane()
    {
        mobileCran.GetComponent<RCC_CarControllerV3>().canControl = true;
        activeObjects.SetActive(true);
        Destroy(hideObjects);
        FindObjectOfType<MissionAI>().txtStory.text = "Pick wood walls and place on highlighted area";
        FindObjectOfType<MissionAI>().ShowBriefening();
        FindObjectOfType<MobileTowerCrane>().operatingControls.SetActive(true);
        Destroy(this.gameObject);
    }
}
