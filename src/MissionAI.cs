/*
 * Sets up a mission at scene start and controls the sliding briefing panel. Start moves each
 * assigned player object to its matching Transform and shows the level story. Other scripts change
 * txtStory and call ShowBriefening to announce the next task. HideBriefening slides the panel away
 * and turns on the HUD.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MissionAI : MonoBehaviour {
    public GameObject player;
    public GameObject driver;
    public GameObject secondPlayer;
    public GameObject thirdPlayer;
    public Transform playerPosition;
    public Transform secondPlayerPosition;
    public Transform thirdPlayerPosition;

    [Header("Story Settings")]
    public Text txtStory;
    public string levelStory;

    public GameObject missionPanel;
    public GameObject panelChild;

    public GameObject driveControls;

    /// <summary>
    /// Number of Progress calls the ProgressBar needs to reach 100 percent; ProgressBar reads it as
    /// its divisor.
    /// </summary>
    public int taskToDo;

    public bl_Hud hud;

    public GameObject otiCamera;

	void Start ()
    {
        if(otiCamera)
            otiCamera.transform.rotation = Quaternion.Euler(0, 90, 0);

        if(player)
        {
            player.SetActive(true);
            // Control of the player vehicle is handed over only when a driver object is assigned.
            if (driver)
            {
                driver.SetActive(true);
                player.GetComponent<RCC_CarControllerV3>().canControl = true;
            }
            player.transform.position = playerPosition.transform.position;
            player.transform.rotation = playerPosition.transform.rotation;
        }

        if (secondPlayer)
        {
            secondPlayer.SetActive(true);
            secondPlayer.transform.position = secondPlayerPosition.transform.position;
            secondPlayer.transform.rotation = secondPlayerPosition.transform.rotation;
        }

        if (thirdPlayer)
        {
            thirdPlayer.SetActive(true);
            thirdPlayer.transform.position = thirdPlayerPosition.transform.position;
            thirdPlayer.transform.rotation = thirdPlayerPosition.transform.rotation;
        }

        if (driveControls)
        {
            driveControls.SetActive(true);
        }

        ShowBriefening();
        // The story text is written after ShowBriefening, so the level's own text replaces
        // whatever the panel held.
        txtStory.text = levelStory;
	}

    public void HideBriefening()
    {
        // DOTween tweens use scaled time by default, so the panel only slides to 1601 and
        // deactivates in its callback once time is running.
        Time.timeScale = 1;
        panelChild.transform.DOLocalMoveY(1601, 0.5f).OnComplete(()=> 
        {
            missionPanel.SetActive(false);
        });

        if(hud)
        {
            FindObjectOfType<bl_HudManager>().LocalPlayer = GameObject.FindGameObjectWithTag("MainCamera").transform;
            hud.Show();
            print("Calling");
        }
    }

    public void ShowBriefening()
    {
        missionPanel.SetActive(true);
        panelChild.transform.DOLocalMoveY(0f, 0.5f);
    }
}
