/*
 * Runs the timed parts of level six. Twenty seconds after start the screen blinks. 1.5 seconds
 * later the player vehicle is placed and given control and the camera, with a new briefing.
 * WaitToComplete, called when the tanker hands over, adds one more progress step ten seconds
 * later.
 */
using UnityEngine;
using DG.Tweening;

public class SixthLevel : MonoBehaviour {
    public GameObject player;
    public Transform position;
    public GameObject driveControls;
    public GameObject hideObjects;

	void Start ()
    {
        Invoke("BlankScreen", 20f);
    }

    void BlankScreen()
    {
        FindObjectOfType<GameManager>().BlinkingScreen();
        Invoke("DriveNow", 1.5f);
    }

    void DriveNow()
    {
        FindObjectOfType<ProgressBar>().Progress(100);
        player.SetActive(true);
        player.transform.position = position.transform.position;
        player.transform.rotation = position.transform.rotation;
        driveControls.SetActive(true);
        FindObjectOfType<MissionAI>().txtStory.text = "Drive to the dairy farm";
        FindObjectOfType<MissionAI>().ShowBriefening();
        Destroy(hideObjects);
        FindObjectOfType<com.ootii.Cameras.CameraController>().Anchor = player.transform;
        player.GetComponent<RCC_CarControllerV3>().canControl = true;
    }

    public void WaitToComplete()
    {
        Invoke("WaitToNow", 10f);
    }

    public void WaitToNow()
    {
        FindObjectOfType<ProgressBar>().Progress(100);
    }
}
