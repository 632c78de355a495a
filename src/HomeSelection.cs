/*
 * Stores the chosen player count in StaticClass.playersCount, which later menus read to choose
 * one- or two-player scenes, then loads the matching menu scene.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class HomeSelection : MonoBehaviour
{
    public TextMeshProUGUI numberPlayers;
    public void ChangeCountPlayer(int number)
    {
        StaticClass.playersCount = number;
        // Other counts are still stored, but the label stays as it was and LaunchGame loads
        // nothing.
        if(number == 1)
            numberPlayers.text = "1 player mode selected";
        else if(number == 2)
            numberPlayers.text = "2 players mode selected";
        GlobalSound.Instance.PlayClickSound();
    }

    public void LaunchGame()
    {
        if(StaticClass.playersCount == 1)
            SceneManager.LoadScene("MenuSceneOnePlayer");
        else if(StaticClass.playersCount == 2)
            SceneManager.LoadScene("MenuSceneTwoPlayers");
        GlobalSound.Instance.PlayClickSound();
    }
}
