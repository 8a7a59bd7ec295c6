/*
 * Lets the Escape key act as a click on the Button on this object.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent (typeof (Button))]
public class JALVIBEXBackButtonClick : MonoBehaviour
{
    private Button button;
    
    private void Awake ()
    {
        button = GetComponent<Button> ();
    }

    private void Update ()
    {
        // All four checks must pass, and GetKeyDown is true only on the frame of the press, so one
        // press gives one click.
        if (gameObject.activeInHierarchy          &&
            button.enabled                        &&
            JALVIBEXLayoutManager.GetInstance ().IsInputEnabled () &&
            Input.GetKeyDown (KeyCode.Escape))
        {
            button.onClick.Invoke ();
        }
    }
}
