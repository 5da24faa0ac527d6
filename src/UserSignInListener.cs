/*
 * Exposes Inspector slots for three buttons and a wait-panel Transform. Its Update body is empty,
 * so the component acts on nothing by itself.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UserSignInListener : MonoBehaviour
{
    public Button chooseImageButton;
    public Button SingInButton;
    public Button SubmitButton;

    public Transform waitPanel;

    void Update()
    {

    }
}
