/*
 * Handles the milk carrier entering "Destination" triggers. On level 3 one arrival hands driving
 * to the milk tanker after a 1.5 second blink. On levels 9 and 10 each arrival drops off a
 * character, hides the delivered barrel and activates the next destination, then releases the
 * carrier after timed steps. count indexes the barrel and destination arrays in step, and
 * previousCharacters holds dropped characters until each one is destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

public class MillkCarrier : MonoBehaviour {
    public GameManager GM;
    public ProgressBar PB;

    public GameObject activeObjects;
    public GameObject hideObjects;
    public GameObject milkTanker;
    public bl_Hud hud;

    public GameObject[] positions;
    public GameObject[] positions10;
    public GameObject[] milkBarrel;
    /// <summary>
    /// Number of deliveries made so far; starts at 0 and rises by one in each ChangePosition.
    /// </summary>
    int count;

    GameObject character;
    Queue<GameObject> previousCharacters = new Queue<GameObject>();
    void OnTriggerEnter (Collider other)
    {
		if(other.gameObject.tag == "Destination")
        {
            if (Preferences.Instance.Level == 3)
            {
                GetComponent<Rigidbody>().drag = 100;
                Destroy(other.gameObject);
                GM.BlinkingScreen();
                PB.Progress(100);
                Invoke("SwitchToMilkTanker", 1.5f);
            }
            else if(Preferences.Instance.Level == 9 || Preferences.Instance.Level == 10)
            {
                // The character is read before the detach, because after it child 1 of the
                // destination no longer refers to it.
                character = other.gameObject.transform.GetChild(1).gameObject;
                other.gameObject.transform.GetChild(1).parent = null;
                GetComponent<Rigidbody>().drag = 100;
                other.gameObject.transform.GetChild(0).gameObject.GetComponent<bl_Hud>().Hide();
                PB.Progress(100);
                GM.BlinkingScreen();
                Invoke("ChangePosition", 1.5f);
            }
        }
        else
        {
            if(other.gameObject.name == "GameOver")
                FindObjectOfType<GameManager>().GameOver();
        }
	}

    void SwitchToMilkTanker()
    {
        FindObjectOfType<MissionAI>().txtStory.text = "Drive to the Milk factory";
        FindObjectOfType<MissionAI>().ShowBriefening();
        activeObjects.SetActive(true);
        hideObjects.SetActive(false);
        hud.Show();
        milkTanker.GetComponent<RCC_CarControllerV3>().canControl = true;
        milkTanker.GetComponent<Rigidbody>().drag = 0f;
        gameObject.GetComponent<RCC_CarControllerV3>().canControl = false;
        gameObject.transform.GetChild(0).gameObject.SetActive(false);
    }

    void ChangePosition()
    {
        // Example: on the first delivery barrel 0 is hidden and count becomes 1. Only positions[1]
        // (or positions10[1]) stays active, and every other entry in the array is switched off.
        milkBarrel[count].SetActive(false);
        count++;
        if(Preferences.Instance.Level == 9)
        {
            for (int i = 0; i < positions.Length; i++)
            {
                if (count == i)
                    positions[i].gameObject.SetActive(true);
                else
                    positions[i].gameObject.SetActive(false);
            }
        }
        else if(Preferences.Instance.Level == 10)
        {
            for (int i = 0; i < positions10.Length; i++)
            {
                if (count == i)
                    positions10[i].gameObject.SetActive(true);
                else
                    positions10[i].gameObject.SetActive(false);
            }
        }
        character.SetActive(true);
        // The carrier stays braked for 5 seconds with the character visible before its drag drops
        // back to 0.1.
        Invoke("WaitForCharacter", 5f);
    }

    void WaitForCharacter()
    {
        GetComponent<Rigidbody>().drag = 0.1f;
        FindObjectOfType<MissionAI>().txtStory.text = "Drive to the next point";
        FindObjectOfType<MissionAI>().ShowBriefening();
        // Queueing lets overlapping deliveries each remove the oldest character first, 10 seconds
        // after their own WaitForCharacter.
        previousCharacters.Enqueue(character);
        Invoke("HidePreviousCharacter", 10f);
    }

    void HidePreviousCharacter()
    {
        Destroy(previousCharacters.Dequeue());
    }

	
}
