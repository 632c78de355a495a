/*
 * Buttons on a game screen: Play reloads the game scene and Menu returns to the character menu,
 * each chosen by StaticClass.playersCount; other counts load nothing but still play the click.
 */
using UnityEngine.SceneManagement;
using UnityEngine;

public class MenuTransition : MonoBehaviour
{
    public void PlayButton()
    {
        if(StaticClass.playersCount == 1)
            SceneManager.LoadScene("OnePlayerScene");
        else if(StaticClass.playersCount == 2)
            SceneManager.LoadScene("TwoPlayersScene");
        GlobalSound.Instance.PlayClickSound();
    }

    public void MenuButton(){
        if(StaticClass.playersCount == 1)
            SceneManager.LoadScene("MenuSceneOnePlayer");
        else if(StaticClass.playersCount == 2)
            SceneManager.LoadScene("MenuSceneTwoPlayers");
        GlobalSound.Instance.PlayClickSound();
    }
    
}
