/*
 * Handles picking up an item in the world: the object is hidden and reported to GameManager, then
 * a battery refills the shared battery value and any other item goes into the inventory.
 */
using UnityEngine;

public class ItemScript : MonoBehaviour, Ipickable
{
    void Start()
    {
        
    }
    public void PickObject()
    {
        base.gameObject.SetActive(false);
        GameManager.Instance.ActiveButtonAction(false, base.gameObject.GetComponent<PropClass>()._proptype);

        if (base.gameObject.GetComponent<PropClass>()._proptype == PROP_TYPE.BATTERY)
        {
            PlayerScript.Instance.LightHp.SetActive(true);
            // Adds half a charge and caps it at 1, so 0.3 becomes 0.8 and 0.7 becomes 1.
            if (GameManager.Instance.valueBattery + 0.5f >= 1f)
            {
                GameManager.Instance.valueBattery = 1;
            }
            else
            {
                GameManager.Instance.valueBattery += 0.5f;
            }
        }
        else
        {
            // The object's name must parse as an integer, which becomes the inventory key; a
            // non-numeric name makes int.Parse throw.
            GameManager.Instance.InsertInventory(int.Parse(this.name), base.gameObject);
        }

        
    }
}
