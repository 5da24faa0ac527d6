/*
 * Wires an enrollment screen to scene objects looked up by name on Awake. It hands the wait panel
 * to EnrollOperations, binds SigninButton to SessionController.userController(0) and LoginButton
 * to userController(1), and then starts CheckToken as a coroutine on this behaviour. A missing
 * ServerOperations or UserObject is only logged, and in that case the button or token steps are
 * skipped.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UserEnrollListener : MonoBehaviour
{
    public Button LoginButton;
    public Button SigninButton;
    public GameObject WaitPanel;

    private void Awake()
    {
        // Runs before the null checks below, so a missing CanvasWaitPanel or one with no child
        // throws and stops the rest of Awake.
        WaitPanel = GameObject.Find("CanvasWaitPanel").transform.GetChild(0).gameObject;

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
            // Clears listeners added at runtime so repeated Awake calls do not stack duplicate
            // handlers. Listeners set in the Inspector are not removed by this call.
            SigninButton.onClick.RemoveAllListeners();
            SigninButton.onClick.AddListener(() =>
            {
                userObject.GetComponent<SessionController>().userController(0);
            });

            LoginButton.onClick.RemoveAllListeners();
            LoginButton.onClick.AddListener(() =>
            {
                userObject.GetComponent<SessionController>().userController(1);
            });

            // The coroutine runs on this MonoBehaviour, so it stops if this object is disabled or
            // destroyed.
            StartCoroutine(userObject.GetComponent<SessionController>().CheckToken());
        }
        else
            Debug.Log("UserObject is NULL");
    }

    public void Back()
    {
    }
}
