using UnityEngine;

/// <summary>
/// One in each level: covers the screen while the level switches vehicles, and ends the level with
/// the game over or level complete panel.
/// </summary>
public class GameManager : MonoBehaviour
{
    public GameObject blinkScreen;
    public GameObject gameOverPanel;
    public GameObject levelCompletePanel;

    /// <summary>
    /// The cover stays up for 3 s; callers switch vehicles 1.5 s in, while it is up.
    /// </summary>
    public void BlinkingScreen()
    {
        blinkScreen.SetActive(true);
        Invoke("HideBlinkScreen", 3f);
    }

    void HideBlinkScreen()
    {
        blinkScreen.SetActive(false);
    }

    /// <summary>
    /// The panels pause the level; MainMenuUI.Start undoes the pause.
    /// </summary>
    public void GameOver()
    {
        gameOverPanel.SetActive(true);
        Time.timeScale = 0;
        AudioListener.pause = true;
    }

    public void LevelComplete()
    {
        levelCompletePanel.SetActive(true);
        Time.timeScale = 0;
        AudioListener.pause = true;
    }
}
