/*
 * Each BackToCharacter call waits 5 seconds, then counts one step, advances progress, restores the
 * character and shows the next HUD marker.
 */
using UnityEngine;

public class SecondLevel : MonoBehaviour {
    public GameObject character;
    public GameObject hideObject;
    public GameObject hideObject1;
    public GameObject activeObjects;
    public bl_Hud[] newPos;
    public GameObject finalPos;

    int count;

	public void BackToCharacter()
    {
        Invoke("GoNow", 5f);
    }

    void GoNow()
    {
        count++;
        // The final position's collider switches on from the second step onward.
        if (count >= 2)
            finalPos.GetComponent<BoxCollider>().enabled = true;
        
        FindObjectOfType<ProgressBar>().Progress(100);
        character.SetActive(true);
        hideObject.SetActive(false);
        hideObject1.SetActive(false);
        activeObjects.SetActive(true);
        // The marker is chosen after the increment, so the first call shows newPos[1], not
        // newPos[0].
        newPos[count].Show();
    }
}
