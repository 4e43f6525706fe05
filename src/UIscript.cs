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

    void ActiveButtonAction(bool _bool, PROP_TYPE type)
    {
        buttonAction.SetActive(_bool && type != PROP_TYPE.AUTO);
    }
}
