/*
 * Shows an integer PlayerPrefs stat in the attached Text and refreshes it each time the object is
 * enabled.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent (typeof (Text))]
public class JALVIBEXStatsItem : MonoBehaviour
{
    public string targetPref;
    public bool formatTime;
    
    private Text text;

    private void Awake ()
    {
        text = GetComponent<Text> ();
    }
    
    private void OnEnable ()
    {
        // A missing key reads as 0.
        int value = PlayerPrefs.GetInt (targetPref, 0);
        text.text = formatTime ? JALVIBEXTimer.FormatTime (value) : value.ToString ();
    }

    /// <summary>
    /// Rereads and redisplays the pref by running the OnEnable logic again.
    /// </summary>
    private void OnStatsReset ()
    {
        OnEnable ();
    }

}
