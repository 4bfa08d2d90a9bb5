using UnityEngine;

public class BuyablesScript : MonoBehaviour
{
    // The prefab that a click on a free tile buys.
    public Transform buyableSelected;

    // Called by the shop panel's buttons.
    public void SelectBuyable(Transform buyable)
    {
        buyableSelected = buyable;
    }
}
