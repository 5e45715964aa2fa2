/*
 * Runs the milk-pipe phase: the pipe shows for 10 seconds, then GameManager's blink plays, and 1.5
 * seconds later the pipe is hidden, the tanker gets control and a briefing appears.
 */
using UnityEngine;

public class EightLevel : MonoBehaviour
{    
    public GameObject milkPipe;
    public GameObject milkTanker;
    // Start is called before the first frame update
    void Start()
    {
        milkPipe.SetActive(true);

        Invoke("BlankScreen", 10);
    }

    void Update()
    {
        
    }

    void BlankScreen()
    {
        GameObject.FindObjectOfType<GameManager>().BlinkingScreen();
        Invoke("DriveNow", 1.5f);
    }

    void DriveNow()
    {
        milkPipe.SetActive(false);
        milkTanker.GetComponent<RCC_CarControllerV3>().canControl = true;
        GameObject.FindObjectOfType<MissionAI>().txtStory.text = "Drive Milk Tanker to teh milk factory";
        GameObject.FindObjectOfType<MissionAI>().ShowBriefening();
    }
}
