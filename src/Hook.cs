/*
 * Picks up and sets down crane loads by trigger contact. A PickAble object touched while the hook
 * is empty is parented to the hook and tweened to pickObjectPos; on levels 5 and 10 the tower
 * crane, and on level 4 the mobile crane, pause for 0.7 seconds. Touching a "Position" marker
 * while holding a load releases it, tweens it onto the marker's first child, and reports progress.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class Hook : MonoBehaviour
{
    public bool isPick;
    public GameObject placingObject;
    public GameObject pickObjectPos;
    public CranController towerCrane;
    public MobileTowerCrane mobileCrane;
    int count;

    public GameObject secondPlacingObjects;

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "PickAble")
        {
            if (!isPick)
            {
                if (Preferences.Instance.Level == 5|| Preferences.Instance.Level == 10)
                {
                    towerCrane.stop = true;
                    StartCoroutine(WaitToStartTowerCrane());
                }
                if (Preferences.Instance.Level == 4)
                {
                    mobileCrane.stop = true;
                    StartCoroutine(WaitToStartMobileCrane());
                }
               
                placingObject = other.gameObject;
                // Untagging the load and disabling its collider keep it from starting another pick
                // while it is carried; the collider comes back only when the placing tween ends.
                placingObject.tag = "Untagged";
                placingObject.transform.parent = gameObject.transform;
                placingObject.GetComponent<BoxCollider>().enabled = false;
                isPick = true;
                placingObject.transform.DOMove(pickObjectPos.transform.position, 0.5f);
            }
        }
            
        if (other.gameObject.name == "Position")
        {
            if (isPick)
            {
                placingObject.transform.parent = null;
                Transform targetPos = other.transform.GetChild(0);
                // targetPos is read at once, before the deferred Destroy removes the marker and
                // its child.
                Destroy(other.gameObject);
                // The callback uses this local copy because placingObject is set to null below,
                // before the one-second tweens finish.
                GameObject placedObject = placingObject;
                placingObject.transform.DOMove(targetPos.transform.position, 1f);
                placingObject.transform.DOScale(1, 1);
                placingObject.transform.DORotate(targetPos.transform.rotation.eulerAngles, 1).OnComplete(() =>
                {
                    placedObject.GetComponent<BoxCollider>().enabled = true;
                    count++;
                });

                GameObject.FindObjectOfType<ProgressBar>().Progress(100);

                // The hook lets go at once, while the placing tweens are still running on
                // placedObject, so a new load can be picked.
                isPick = false;
                placingObject = null;
            }
        }

        if (other.gameObject.name == "Destroy")
        {
            // Any object named "Destroy" that touches the hook is removed.
            Destroy(other.gameObject);
        }
    }

    private IEnumerator WaitToStartTowerCrane()
    {
        yield return new WaitForSeconds(0.7f);
        towerCrane.stop = false;
    }
    private IEnumerator WaitToStartMobileCrane()
    {
        yield return new WaitForSeconds(0.7f);
        mobileCrane.stop = false;
    }

    /// <summary>
    /// Sets the mission text, shows the briefing and turns on the second set of loads.
    /// </summary>
    public void SecondTaskAbjects()
    {
        GameObject.FindObjectOfType<MissionAI>().txtStory.text = "Place modules now";
        GameObject.FindObjectOfType<MissionAI>().ShowBriefening();
        secondPlacingObjects.SetActive(true);
    }
}
