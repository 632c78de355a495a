/*
 * Shows the shooter's ammo as fill images and also drives reloading. While below munitionsMax,
 * reloadValue counts from 0 to 100 at reloadSpeed per second, filling the slot at index
 * munitionsLeft, and then adds one round. With reloadSpeed 50, each round takes two seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class MunitionsDisplay : MonoBehaviour
{
    public Image[] munitionsObjects;
    public Shooter shooter;
    private float reloadValue;
    void Update()
    {
        for (int i=0; i<shooter.munitionsLeft; i++)
        {
            munitionsObjects[i].fillAmount = 1;
        }
        // Starts past munitionsLeft because that slot shows reload progress.
        for (int i = shooter.munitionsLeft+1; i < munitionsObjects.Length; i++)
        {
            munitionsObjects[i].fillAmount = 0;
        }

        if (shooter.munitionsLeft < shooter.munitionsMax)
        {
            if(reloadValue < 100)
            {
                reloadValue += shooter.reloadSpeed * Time.deltaTime;
                munitionsObjects[shooter.munitionsLeft].fillAmount = reloadValue/100;
            }
            else if(reloadValue >= 100)
            {
                munitionsObjects[shooter.munitionsLeft].fillAmount = reloadValue/100;
                shooter.munitionsLeft += 1;
                reloadValue = 0;
            }
        }
    }
}
