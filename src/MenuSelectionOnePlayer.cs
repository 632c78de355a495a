/*
 * Lets the single player pick Bear or Rat, recording the choice and the lock in StaticClass and
 * showing the matching model.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MenuSelectionOnePlayer : MonoBehaviour
{
    public TextMeshProUGUI characterSelected;
    public GameObject RatModel; 
    public GameObject BearModel;
    public Button BearButton;
    public Button RatButton; //pour que event system reconnaisse l'objet
    public UnityEngine.EventSystems.EventSystem EventSystem;
    public GameObject TutorialButton;

    public void SelectCharacter(string name)
    {
        StaticClass.playerLocked = true;
        // Any name sets the lock, but only "Bear" and "Rat" update the models, buttons and label.
        StaticClass.player0Character = name;

        if(name == "Bear")
        {
            characterSelected.text = "Bear selected";
            BearModel.SetActive(true);
            RatModel.SetActive(false);
            // The picked button is disabled so it can't be chosen twice, and the other is
            // re-enabled in case it was picked before. Focus then moves to the tutorial button,
            // because the selected button has just become non-interactable.
            BearButton.interactable = false;
            if(!RatButton.interactable)
                RatButton.interactable = true;
            EventSystem.SetSelectedGameObject(this.TutorialButton);
        }
        else if(name == "Rat")
        {
            characterSelected.text = "Rat selected";
            BearModel.SetActive(false);
            RatModel.SetActive(true);
            RatButton.interactable = false;
            if(!BearButton.interactable)
                BearButton.interactable = true;
            EventSystem.SetSelectedGameObject(this.TutorialButton);
        }
        GlobalSound.Instance.PlayClickSound();
    }

}
