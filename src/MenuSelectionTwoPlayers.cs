/*
 * Assigns Bear and Rat to the two players, always as opposite characters, and swaps them on
 * request. The shown models, currentCharacterP1 and StaticClass.player0Character/player1Character
 * are changed together.
 */
using UnityEngine;

public class MenuSelectionTwoPlayers : MonoBehaviour
{
    public GameObject BearModelPlayerOne; 
    public GameObject BearModelPlayerTwo; 
    public GameObject RatModelPlayerOne; 
    public GameObject RatModelPlayerTwo; 
    /// <summary>
    /// Mirrors StaticClass.player0Character; InvertCharacters reads it to decide which way to swap.
    /// </summary>
    private string currentCharacterP1;

    /// <summary>
    /// Resets to Bear for player one and Rat for player two on every load of this scene,
    /// overwriting earlier choices.
    /// </summary>
    void Start()
    {
       
        //par défaut
        BearModelPlayerOne.SetActive(true);
        RatModelPlayerOne.SetActive(false);
        BearModelPlayerTwo.SetActive(false);
        RatModelPlayerTwo.SetActive(true);
        currentCharacterP1 = "Bear";
        StaticClass.player0Character = "Bear";
        StaticClass.player1Character = "Rat";
        GlobalSound.Instance.PlayClickSound();
    }

    public void InvertCharacters(){
        if(currentCharacterP1 == "Bear"){
            BearModelPlayerOne.SetActive(false);
            RatModelPlayerOne.SetActive(true);
            BearModelPlayerTwo.SetActive(true);
            RatModelPlayerTwo.SetActive(false); 
            currentCharacterP1 = "Rat";
            StaticClass.player0Character = "Rat";
            StaticClass.player1Character = "Bear";
        }
        else{
            BearModelPlayerOne.SetActive(true);
            RatModelPlayerOne.SetActive(false);
            BearModelPlayerTwo.SetActive(false);
            RatModelPlayerTwo.SetActive(true);
            currentCharacterP1 = "Bear";
            StaticClass.player0Character = "Bear";
            StaticClass.player1Character = "Rat";
        }
        GlobalSound.Instance.PlayClickSound();
    }
}
