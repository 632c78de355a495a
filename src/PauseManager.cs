/*
 * Escape or joystick button 12 freezes the game by setting Time.timeScale to 0 and swaps the game
 * UI for the pause menu; Continue restores both. Pressing again while paused only repeats the
 * pause.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PauseManager : MonoBehaviour
{
    public GameObject pauseMenu;
    public GameObject gameMenu;

    public UnityEngine.EventSystems.EventSystem EventSystem;
    public GameObject ContinueButton; //current button selection

    void Update(){
        if(Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.JoystickButton12)){
            PauseGame();
        }
    }

    private void PauseGame(){
        Time.timeScale = 0;
        pauseMenu.SetActive(true);
        gameMenu.SetActive(false);
        EventSystem.SetSelectedGameObject(this.ContinueButton);
    }

    public void Continue_Button(){
        pauseMenu.SetActive(false);
        gameMenu.SetActive(true);
        Time.timeScale = 1;
        GlobalSound.Instance.PlayClickSound();
    }

    public void Exit_Button(){
        SceneManager.LoadScene("StartScene");
        GlobalSound.Instance.PlayClickSound();
        // Time.timeScale is global and survives scene loads, so it must be reset here or the start
        // scene would stay frozen.
        Time.timeScale = 1;
    }
}
