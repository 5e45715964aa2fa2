/*
 * Handles the trailer entering a "Destination" trigger: the trigger is destroyed and the trailer
 * is braked with high drag. On level 7 that completes one progress step. On level 8 the screen
 * blinks, and after 1.5 seconds a coroutine parks the trailer at level8NewPosition and gives
 * control and the camera to the mobile crane. Touching a "GameOver" object ends the game.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Trailer : MonoBehaviour {
    [Header("Switch to pump")]
    public GameObject mobileCrane;
    public GameObject level8NewPosition;
    public GameObject mobileCranControls;
    public GameObject pillars;

    void Start () {
        
    }

	void Update () {
		
	}

    void OnTriggerEnter (Collider other)
    {
        if(other.gameObject.tag == "Destination")
        {
            Destroy(other.gameObject);
            GetComponent<Rigidbody>().drag = 200;
            if(Preferences.Instance.Level == 8)
            {
                FindObjectOfType<GameManager>().BlinkingScreen();
                StartCoroutine(SwitchToMobileCrane());    
            }
            else if(Preferences.Instance.Level == 7)
                FindObjectOfType<ProgressBar>().Progress(100);
        }
        else
        {
            if(other.gameObject.name == "GameOver")
                FindObjectOfType<GameManager>().GameOver();
        }
    }

    public IEnumerator SwitchToMobileCrane()
    {
        yield return new WaitForSeconds(1.5f);
        mobileCranControls.SetActive(true);
        this.gameObject.GetComponent<RCC_CarControllerV3>().canControl = false;
        // Physics does not move kinematic bodies, so setting this before the move keeps the
        // trailer where it is placed. The crane's body is made non-kinematic so that it can drive.
        this.gameObject.GetComponent<Rigidbody>().isKinematic = true;
        mobileCrane.GetComponent<RCC_CarControllerV3>().canControl = true;
        mobileCrane.GetComponent<Rigidbody>().isKinematic = false;
        this.gameObject.transform.position = level8NewPosition.transform.position;
        this.gameObject.transform.rotation = level8NewPosition.transform.rotation;
        FindObjectOfType<com.ootii.Cameras.CameraController>().Anchor = mobileCrane.transform;
        FindObjectOfType<MissionAI>().txtStory.text = "Pick pillar structure and place on highlighted area";
        FindObjectOfType<MissionAI>().ShowBriefening();
        pillars.transform.parent = null;
    }
}
