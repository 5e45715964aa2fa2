/*
 * Shows the mission progress bar and counts completed tasks. Progress adds one task out of
 * MissionAI.taskToDo and tweens the fill image over two seconds. Once the percentage reaches
 * completeValue, it shows credits on level 10, or on other levels schedules
 * GameManager.LevelComplete two seconds later.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ProgressBar : MonoBehaviour
{
    public GameObject progressBar;

    public Text progressCount;
    public Image fillImage;
    public GameObject zalrefenCredits;
    public GameObject allControls;
    public GameObject craneConstrols;

    public int totalObjects;
    private float percentage;
    private int currCount;

    void Start()
    {
        progressBar.SetActive(true);
        totalObjects = FindObjectOfType<MissionAI>().taskToDo;
        currCount = 0;
        percentage = currCount / totalObjects;
        progressCount.text = percentage + "%";
        fillImage.fillAmount = percentage / 100;
    }

    public void Progress(int completeValue)
    {
        currCount += 1;
        // Example: with taskToDo 3, the second call gives 2 / 3 * 100 = 66.67; the cast to float
        // keeps the fraction.
        percentage = (float)currCount / totalObjects * 100;
        progressCount.text = percentage.ToString();

        fillImage.DOFillAmount(percentage / 100, 2f).OnUpdate(() => 
        {
            // The label follows the fill as it tweens, cut down to a whole percent.
            progressCount.text = (int)(fillImage.fillAmount * 100) + "%";
            // This check runs on every tween update; level complete is scheduled only once.
            if (percentage >= completeValue)
            {
                if (Preferences.Instance.Level == 10)
                {
                    zalrefenCredits.SetActive(true);
                    allControls.SetActive(false);
                    craneConstrols.SetActive(false);
                }
                else if (!IsInvoking("WaitInComplete"))
                {
                    Invoke("WaitInComplete", 2f);
                }
            }

        }).WaitForCompletion();
    }

    void WaitInComplete()
    {
        FindObjectOfType<GameManager>().LevelComplete();
    }
}
