using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a dialog by its id; the dialog lines themselves are content, so the panel shows the id.
/// </summary>
public class UIDialogManager : MonoBehaviour
{
    public static UIDialogManager Instances;
    public GameObject UIDialog;
    public Text teksDialog;
    string currentDialog;

    void Awake()
    {
        Instances = this;
    }

    public void AssignDialog(string id)
    {
        currentDialog = id;
        UIDialog.SetActive(true);
        teksDialog.text = id;
    }

    /// <summary>
    /// The dialog's button; closing an ending dialog hands on to the menu that follows it.
    /// </summary>
    public void ButtonCloseDialog()
    {
        UIDialog.SetActive(false);
        if (currentDialog == "ID030-CH001-STG005-N000-T000-Ending-Episode-1")
        {
            UIMenuManager.Instance.AutoToMainMenu();
        }
        else if (currentDialog == "ID033-CH001-STG005-N000-T000-Escaperoom-Ending")
        {
            UIMenuManager.Instance.EndingEscapeRoom();
        }
    }

    public void StartTutorial4()
    {
        UIMenuManager.Instance.StartTutorial(3);
    }
}
