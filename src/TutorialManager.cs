using UnityEngine;

//the manager that manages tutorial interactions and status
public class TutorialManager : MonoBehaviour
{

    //singleton creation
    public static TutorialManager instance;

    //singleton creation
    public void Awake()
    {
        // The first instance is kept. Later ones remove only this component, not their GameObject.
        if (instance == null)
        {
            instance = this;
        }
        else { Destroy(this); }

    }


    //gets the tutorials status from player prefs
    public bool IsTutorialComplete(TutorialType type)
    {
        return PlayerPrefsController.GetTutorialTypeStatus(type);

    }

    //sets the tutorial status based on the parameter
    //based on the status sets the tutorial in the player prefs for perminant storage
    public void SetTutorialToCompelted(TutorialType type, bool isCompleted)
    {
        ///if true set to 1
        if (isCompleted)
        {
            // Status is stored as an int, 1 for complete and 0 otherwise, not as a bool.
            PlayerPrefsController.SetTutorialTypeStatus(type, 1);

        }
        ///if flase set to 0
        else
        {
            PlayerPrefsController.SetTutorialTypeStatus(type, 0);

        }



        
    }
}
