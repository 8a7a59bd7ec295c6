/*
 * Puts the application's version string into this object's Text once, at start.
 */
using UnityEngine;
using UnityEngine.UI;

public class JALVIBEXVersionText : MonoBehaviour
{
    private Text text;

    private void Awake ()
    {
        text = GetComponent<Text> ();
    }

	// Use this for initialization
	private void Start ()
    {
        text.text = Application.version;
	}
}
