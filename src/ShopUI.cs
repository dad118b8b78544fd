/*
 * Shop panels: ShopUI is a no-op base whose Setup, UpdateUI, Show, Hide and OnChange the Shop
 * calls through currentUI. CoinUI shows the buy button with the selected item's cost, and
 * ConfirmUI shows confirm and cancel buttons. Both find their children under the shop transform
 * during Setup and grey out and lock their main button while coins are below the selected item's
 * cost.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopUI {

    public Shop                 shopReference;
    public Transform            shopContainer;
    public Transform            uiContainer;

    public virtual void Setup()
    {}

    public virtual void UpdateUI()
    {}

    public virtual void Show()
    {}

    public virtual void Hide()
    {}

    public virtual void OnChange()
    {}
}

public class CoinUI : ShopUI
{
    Button                      button_Buy;
    Text                        text_Cost;

    public override void Setup()
    {
        base.Setup();

        // shopContainer must be set before Setup, as Shop.SetupUI does.
        uiContainer     = shopContainer.transform.FindChild("Cost");

        button_Buy      = uiContainer.FindChild("Button").GetComponent<Button>();
        text_Cost       = button_Buy.transform.FindChild("Text").GetComponent<Text>();
    }

    public override void UpdateUI()
    {
        // Needs a selected slot with an item; e.g. 80 coins against a cost of 120 greys the button
        // to 0.5 and makes it non-interactive.
        if(shopReference.gameplay.coinAmount < shopReference.selectedSlot.slotItem.itemCost){
            button_Buy.GetComponent<Image>().color  = new Color(0.5f,0.5f,0.5f, 1.0f);
            button_Buy.interactable = false;
        }
        else
        {
            button_Buy.GetComponent<Image>().color  = new Color(1.0f,1.0f,1.0f, 1.0f);
            button_Buy.interactable = true;
        }

        // set price

        text_Cost.text          = shopReference.selectedSlot.slotItem.itemCost.ToString();
    }

    public override void Show()
    {
        shopReference.gameplay.screenManager.editScreen.descTF.fontSize = 35;
        text_Cost.enabled                   = true;
        button_Buy.gameObject.SetActive     (true);
        // Show makes the button interactable even when it is unaffordable; the UpdateUI call that
        // follows in Shop.Update corrects it.
        button_Buy.interactable             = true;

        base.Show ();
    }

    public override void Hide()
    {
        base.Hide ();

        text_Cost.enabled                   = false;

        // The coin panel hides by deactivating the button object, while ConfirmUI only disables
        // images and interaction.
        button_Buy.gameObject.SetActive     (false);
        button_Buy.interactable             = false;
    }
}

public class ConfirmUI : ShopUI
{
    // confirm
    public Button               btn_Confirm;

    public Button               btn_Cancel;

    public override void Setup()
    {
        base.Setup();

        uiContainer     = shopContainer.transform.FindChild("Confirm");

        btn_Confirm     = uiContainer.FindChild("Button_Confirm").GetComponent<Button>();
        btn_Cancel      = uiContainer.FindChild("Button_Cancel").GetComponent<Button>();
    }

    public override void UpdateUI()
    {
        // UPDATE

        if(shopReference.gameplay.coinAmount < shopReference.selectedSlot.slotItem.itemCost){
            btn_Confirm.GetComponent<Image>().color  = new Color(0.5f,0.5f,0.5f, 1.0f);
            btn_Confirm.interactable = false;
        }
        else
        {
            btn_Confirm.GetComponent<Image>().color  = new Color(1.0f,1.0f,1.0f, 1.0f);
            btn_Confirm.interactable = true;
        }
    }

    public override void Show()
    {
        // Show Confirm Window
        btn_Cancel.GetComponent<Image>().enabled  = true;
        btn_Confirm.GetComponent<Image>().enabled = true;

        btn_Confirm.interactable            = true;
        btn_Cancel.interactable             = true;
        
        base.Show ();
    }

    public override void Hide()
    {
        base.Hide ();

        btn_Cancel.GetComponent<Image>().enabled  = false;
        btn_Confirm.GetComponent<Image>().enabled = false;

        btn_Confirm.interactable            = false;
        btn_Cancel.interactable             = false;
    }
}
