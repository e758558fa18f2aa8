/*
 * Options window for the menu. At start it sets the toggles from the saved HeliControl value (0
 * joystick, 1 tilt), and OK saves the chosen mode, which GameManager reads when a level starts.
 * Each window method skips its object if it is not assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class Options : MonoBehaviour
{


    [SerializeField]
    private GameObject optionsWindow;

    [SerializeField]
    private GameObject karanlikWin;
    [SerializeField]
    private GameObject howtoplayWin;

    [SerializeField]
    private Toggle joysticToggle;

    [SerializeField]
    private Toggle tiltToggle;
    // Use this for initialization


    void Start()
    {

        Time.timeScale = 1;
        // A missing key reads as 0, so the first run writes joystick mode explicitly.
        if (PlayerPrefs.GetInt("HeliControl", 0) == 0)
        {
            PlayerPrefs.SetInt("HeliControl", 0);
            joysticToggle.isOn = true;
            
        }
        else
        {
            tiltToggle.isOn = true;
        }
    }


    public void OkBtnClicked()
    {
        if (joysticToggle.isOn)
        {
       PlayerPrefs.SetInt("HeliControl", 0);
        }
        // Tilt is written last, so it wins if both toggles are on; if neither is on, the saved
        // value stays.
        if (tiltToggle.isOn)
        {
            PlayerPrefs.SetInt("HeliControl", 1);
        }
        KaranlikWinFnc(false);
        OptionWinFnc(false);
    }
    public void OptionWinFnc(bool status)
    {
        if (optionsWindow)
        {
            optionsWindow.SetActive(status);
        }
    }
    public void HowtoPlayWinFnc(bool status)
    {
        if (howtoplayWin)
        {
            howtoplayWin.SetActive(status);
        }
    }
    public void KaranlikWinFnc(bool status)
    {
        if (karanlikWin)
        {
            karanlikWin.SetActive(status);
        }
    }
}  
