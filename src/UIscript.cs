/*
 * Shows the action button while EventManager reports an active prop whose type is not
 * PROP_TYPE.AUTO, and hides it otherwise. Awake publishes the instance and subscribes.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIscript : MonoBehaviour
{
    public static UIscript instance;
    public Image fillAttackButton;
    public GameObject iconFillInteraction, buttonAttack, buttonAction;
    public Sprite[] spriteButtonAttack;

    void Awake()
    {
        instance = this;
        EventManager.onActivate += ActiveButtonAction;
    }

    void ActiveButtonAction(bool isActive, PROP_TYPE type)
    {
        buttonAction.SetActive(isActive && type != PROP_TYPE.AUTO);
    }
}
