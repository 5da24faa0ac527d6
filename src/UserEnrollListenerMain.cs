/*
 * Prepares the main enrollment scene on Awake. It restores normal time, and on the first
 * successful pass it gives WaitPanel to EnrollOperations and starts SessionController.CheckToken.
 * Two static flags carry that first-pass state across scene reloads, so later instances only hide
 * WaitPanel. ShowErrorMessage reveals the error panel on request.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class UserEnrollListenerMain : MonoBehaviour
{
    public GameObject WaitPanel;
    public GameObject ErrorPanel;
    private void Awake()
    {
        // Resets the time scale to 1, so anything left paused at a time scale of 0 runs again in
        // this scene.
        Time.timeScale = 1;

        // tokenFlag becomes true only after CheckToken is started. If UserObject is missing, it
        // stays false and the next Awake tries again.
        if (tokenFlag == false)
        {
            GameObject serverOperations = GameObject.Find("ServerOperations");
            if (serverOperations != null)
            {
                serverOperations.GetComponent<EnrollOperations>().WaitPanel = WaitPanel;
            }
            else
                Debug.Log("ServerOperations Object is NULL");

            GameObject userObject = GameObject.Find("UserObject");
            if (userObject != null)
            {
                if (checkTokenFlag == false)
                {
                    StartCoroutine(userObject.GetComponent<SessionController>().CheckToken());
                    checkTokenFlag = true;
                    tokenFlag = true;
                }
            }
            else
                Debug.Log("UserObject is NULL");
        }
        else
        {
            WaitPanel.SetActive(false);
        }
    }

    public void Back()
    {
        // Reloading the current scene runs Awake again. With tokenFlag already true, that pass
        // only hides WaitPanel.
        Application.LoadLevel(Application.loadedLevel);
    }

    /// <summary>
    /// These static flags are shared by every instance and outlive scene loads. Nothing in this
    /// class sets them back to false.
    /// </summary>
    public static bool tokenFlag;
    public static bool checkTokenFlag;

    public void ShowErrorMessage()
    {
        ErrorPanel.SetActive(true);
        // Turns on the panel's second child (index 1); this throws if ErrorPanel has fewer than
        // two children.
        ErrorPanel.transform.GetChild(1).gameObject.SetActive(true);
    }

    void Start()
    {

    }

    void Update()
    {

    }
}
