/*
 * Handles the character-menu buttons. Play and Tutorial choose a one- or two-player scene from
 * StaticClass.playersCount, refuse in one-player mode until a character is locked, and assign
 * input devices just before leaving. Home returns to the start scene and clears the lock, so the
 * next one-player session must choose again.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;


public class MenuSelection : MonoBehaviour
{
    public TextMeshProUGUI info;

    void SetControls()
    {
        // si une manette à trois axis bizarre genre https://en.wikipedia.org/wiki/SpaceMouse ça casse, mais osef
        string[] joysticks = Input.GetJoystickNames();
        // The joystick count decides the devices: none gives two keyboards, one gives player 0 the
        // controller and player 1 the keyboard, and two or more give both players controllers.
        StaticClass.inputType0 = joysticks.Length == 0 ? InputType.Keyboard : InputType.Controller;
        StaticClass.inputType1 = joysticks.Length > 1 ? InputType.Controller : InputType.Keyboard;
    }
    public void PlayButton()
    {
        if(StaticClass.playersCount == 1)
        {
            if(StaticClass.playerLocked)
            {
                SetControls();
                info.text = "";
                SceneManager.LoadScene("OnePlayerScene");
            }
            else
            {
                info.text = "Please lock character before playing the game";
            }
        }
        else if(StaticClass.playersCount == 2)
        {
            // No lock is needed here, since MenuSelectionTwoPlayers sets both characters in its
            // Start.
            SetControls();
            info.text = "";
            SceneManager.LoadScene("TwoPlayersScene");
        }
        GlobalSound.Instance.PlayClickSound();
    }

    public void TutoButton()
    {
        if(StaticClass.playersCount == 1)
        {
            if (StaticClass.playerLocked)
            {
                SetControls();
                SceneManager.LoadScene("TutorialScene");
                info.text = "";
            }
            else
            {
                info.text = "Please lock character before entering the tutorial";
            }
        }
        else if (StaticClass.playersCount == 2)
        {
            SetControls();
            SceneManager.LoadScene("TwoPlayersTutorialScene");
        }
        GlobalSound.Instance.PlayClickSound();

    }

    public void HomeButton()
    {
        SceneManager.LoadScene("StartScene");
        StaticClass.playerLocked = false;
        GlobalSound.Instance.PlayClickSound();
    }
}
