using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base of the story dialogs loaded from the "Housework1Dialog".."Housework4Dialog" prefabs.
/// Dialog 1 is the intro, dialog 2 the result; onComplete receives the index of the dialog that
/// ended. The page hands over its own mask before showing.
/// </summary>
public class BaseDialogController : MonoBehaviour
{
    public Image mask;
    public Action<int> onComplete;

    /// <summary>
    /// A dialog with no lines of its own ends at once.
    /// </summary>
    public virtual void ShowDialog1()
    {
        if (onComplete != null)
        {
            onComplete(1);
        }
    }

    public virtual void ShowResultDialog(bool isPlayerWin)
    {
        if (onComplete != null)
        {
            onComplete(2);
        }
    }
}
