/*
 * Opens a native two-button dialog and reports through the callback whether the YES button was
 * chosen.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;

public static class UtilityFunctions
{
    public static void ShowDialogPrompt(string title, string message, string yes, string no, Action<bool> callback)
    {
        MobileNativeDialog dialog = new MobileNativeDialog(title, message, yes, no);
        dialog.OnComplete += delegate (MNDialogResult result) {
            if (callback != null)
            {
                // Any result other than YES is reported as false, and a null callback means
                // nothing is reported.
                callback(result == MNDialogResult.YES);
            }
        };
    }
}
