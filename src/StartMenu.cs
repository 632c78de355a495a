/*
 * Resets the shared player count to one whenever the menu starts, then writes the matching
 * default-mode label into the text field.
 */
using UnityEngine;
using TMPro;

public class StartMenu : MonoBehaviour
{
    public TextMeshProUGUI numberPlayers;

    void Start()
    {
        StaticClass.playersCount = 1;

        if (StaticClass.playersCount == 1)
            numberPlayers.text = "1 player mode selected by default";
        else if (StaticClass.playersCount == 2)
            numberPlayers.text = "2 players mode selected by default";
    }
}
