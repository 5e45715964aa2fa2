/*
 * Handles the main menu's buttons, switching between the menu, level, help and exit panels and
 * playing one click clip for each press. The level buttons store the chosen level in Preferences
 * before loading the scene, where scripts such as Hook read it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;  
using UnityEngine.UI;  
 
public class MainMenuUI : MonoBehaviour
{
    public AudioClip BtnClickClip;

    private AudioSource srcBtnClick;

    public GameObject MainMenu;
    public GameObject panelLevel;
    public GameObject helpScreen;
    public GameObject exit_Panel;

    public static bool firstLoad=false;


	/// <summary>
	/// Resets audio pause and time scale so the menu runs normally even if the previous scene left
	/// them changed; the click AudioSource is created here, so PlaySound works only after Start.
	/// </summary>
	void Start()
    {
        srcBtnClick = gameObject.AddComponent<AudioSource>();
        AudioListener.pause = false;
        Time.timeScale = 1;
        ZalrefenSdk.Instance.ShowBanner();
    }

    public void btn_Play()
    {
        PlaySound();
        MainMenu.SetActive(false);
        panelLevel.SetActive(true);
    }

    /// <summary>
    /// For the level panel's buttons: scene N of the build is level N.
    /// </summary>
    public void btn_Level(int level)
    {
        PlaySound();
        Preferences.Instance.Level = level;
        SceneManager.LoadScene(level);
    }

    public void btn_RemoveAds()
    {
        PlaySound();
    }

    public void btn_help()
    {
        PlaySound();
        MainMenu.SetActive(false);
        helpScreen.SetActive(true);
    }

    public void btn_help_Back()
    {
        PlaySound();
        MainMenu.SetActive(true);
        helpScreen.SetActive(false);
    }

    public void btn_More_Fun()
    {
        Application.OpenURL(ZalrefenSdk.Instance.MoreFunURL());
        PlaySound();
    }

    public void btn_RateUs()
    {
        Application.OpenURL(ZalrefenSdk.Instance.RateUsURL());
        PlaySound();
    }

    public void btn_Exit()
    {
        PlaySound();
        exit_Panel.SetActive(true);
    }
    public void btn_Exit_Yes()
    {
        PlaySound();
        Application.Quit();
    }

    public void btn_Exit_No()
    {
        PlaySound();
        exit_Panel.SetActive(false);
        MainMenu.SetActive(true);
    }

    /// <summary>
    /// The clip is set again on every press, and Play restarts it, so a quick second press cuts off
    /// the first click.
    /// </summary>
    public void PlaySound()
    {
        srcBtnClick.clip = BtnClickClip;
        srcBtnClick.Play();
    }

}
