// Stand-in for the native dialog plug-in (a device's yes/no dialog). A plain stand-in: nothing is
// drawn; the dialog is logged and stays open until the host answers it with MobileNativeDialog.Answer.
using System;
using UnityEngine;

public enum MNDialogResult { YES, NO }

public class MobileNativeDialog
{
    // The dialog waiting for an answer, or null. A newer dialog replaces an older one.
    public static MobileNativeDialog Open { get; private set; }

    public string Title { get; private set; }
    public string Message { get; private set; }
    public string Yes { get; private set; }
    public string No { get; private set; }

    public event Action<MNDialogResult> OnComplete;

    public MobileNativeDialog(string title, string message, string yes, string no)
    {
        Title = title; Message = message; Yes = yes; No = no;
        Open = this;
        Debug.Log("MobileNativeDialog opened: " + this);
    }

    // Closes the open dialog and raises its OnComplete; returns false if no dialog is open.
    public static bool Answer(MNDialogResult result)
    {
        MobileNativeDialog dialog = Open;
        if (dialog == null)
        {
            Debug.Log("MobileNativeDialog.Answer(" + result + "): no dialog open");
            return false;
        }
        Open = null;
        Debug.Log("MobileNativeDialog answered " + result + ": " + dialog.Title);
        dialog.OnComplete?.Invoke(result);
        return true;
    }

    public override string ToString()
    {
        return "\"" + Title + "\" - " + Message + " [" + Yes + "] [" + No + "]";
    }
}
