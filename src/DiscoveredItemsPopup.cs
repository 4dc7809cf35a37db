/*
 * Shows discovered minerals one at a time, starting from the end of the list, each with a cash
 * bonus. When the popup finishes hiding, it hands the summed bonus to GameManager.
 * InitDiscoverItemPanel loads the last mineral. Each continue click either triggers the animator
 * to show the next mineral, which is refilled through ShowAgainEnd_ANIMATOR, or hides the popup
 * when none remain. The click then adds the current bonus to the running total.
 */
using System.Collections.Generic;
using System.Linq;
using Welnora.Core.UI;
using UINamespace;
using Gameplay;
using UnityEngine;
using UnityEngine.UI;

public class DiscoveredItemsPopup : Popup
{
    public Animator animator;

    public Sprite newItemTag;
    public Sprite rareItemTag;

    private List<MineralData> mineralsList;
    public Button btnContinue;
    public Image imgMineralIcon;
    public Image imgTagIcon;
    public Text txtMineralName;
    public Text txtBonus;

    public int bonusAmount;
    public int bonusTotalAmount;

    private void AddListeners()
    {
        btnContinue.onClick.AddListener(OnBtnCollectClicked);
    }

    private void RemoveListeners()
    {
        btnContinue.onClick.RemoveListener(OnBtnCollectClicked);
    }

    private void OnBtnCollectClicked()
    {
        ShowNewMineralAgain();
        bonusTotalAmount += bonusAmount;
    }

    public override void Show()
    {
        base.Show();
        AddListeners();
    }

    public override void HideComplete()
    {
        base.HideComplete();
        RemoveListeners();
        GameManager.Instance.BonusCoins = bonusTotalAmount;
        bonusTotalAmount = 0;
        UIManager.Instance.EndPopup.Show();
    }

    /// <summary>
    /// Keeps a reference to the caller's list rather than a copy, and removes each shown entry from
    /// it. The list must be non-empty, because Last throws on an empty sequence.
    /// </summary>
    public void InitDiscoverItemPanel(List<MineralData> discoveredItems)
    {
        mineralsList = discoveredItems;
        InitItemData();
    }

    private void InitItemData()
    {
        MineralData lastMineral = mineralsList.Last();
        // Shining items pay five times Reward and all others pay ten times, so a Reward of 20
        // gives 100 or 200.
        bonusAmount = lastMineral.isShiningItem ? lastMineral.Reward * 5 : lastMineral.Reward * 10;
        imgMineralIcon.sprite = lastMineral.icon;
        imgMineralIcon.SetNativeSize();
        txtMineralName.text = lastMineral.name;
        txtBonus.text = "+" + bonusAmount + "$ BONUS";
        imgTagIcon.sprite = lastMineral.isRareItem ? rareItemTag : newItemTag;
        mineralsList.Remove(lastMineral);
    }
    private void ShowNewMineralAgain()
    {
        if (mineralsList.Count > 0)
            animator.SetTrigger("ShowAgain");
        else
            Hide();
    }

    public int GetBonusAmount()
    {
        return bonusTotalAmount;
    }

    private void ShowAgainEnd_ANIMATOR()
    {
        InitItemData();
    }
}
