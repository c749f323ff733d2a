/*
 * Shows the gas and hp upgrades of one car and buys them. SetCarData stores the car and redraws
 * both rows through OnInfoUpdate, which hides the upgrade buttons for unowned cars and lets
 * SetUpgradeButton fill each row from the car's per-level config. A click checks the diamond cost
 * with DataStore, then either upgrades and redraws from curCarData or shakes the price label and
 * plays the error sound.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;
using UniRx;
using DG.Tweening;

public class CarUpgradeUI : MonoBehaviour
{
    [HideInInspector]
    public CarData curCarData;
    public CarCfgDic carCfgDic;
    public Button UpgradeGasButton;
    public Button UpgradeHpButton;


    public TextMeshProUGUI gasPriceTxt;
    public TextMeshProUGUI hpPriceTxt;

    public TextMeshProUGUI gasOld;
    public TextMeshProUGUI gasNew;
    public TextMeshProUGUI hpOld;
    public TextMeshProUGUI hpNew;

    public TextMeshProUGUI hpMax;
    public TextMeshProUGUI gasMax;
    
    public AudioClip clickClip;
    public AudioClip clickErrorClip;

    Vector2 defaultGasAnchoPos;
    Vector2 defaultHpAnchoPos;


    void Start()
    {
        UpgradeGasButton.OnClickAsObservable().ThrottleFirstFrame(10).Subscribe(_ => OnUpgradeGasClick()).AddTo(this);
        UpgradeHpButton.OnClickAsObservable().ThrottleFirstFrame(10).Subscribe(_ => OnUpgradeHpClick()).AddTo(this);

        // Rest positions captured here are restored before each error shake, so a repeated shake
        // starts from the same spot.
        defaultGasAnchoPos = gasPriceTxt.rectTransform.anchoredPosition;
        defaultHpAnchoPos = hpPriceTxt.rectTransform.anchoredPosition;
    }

    public void SetCarData(CarData carData)
    {
        curCarData = carData;
        OnInfoUpdate(curCarData);
    }

    void OnInfoUpdate(CarData carData)
    {
        if (carData != null)
        {
            UpgradeGasButton.gameObject.SetActive(carData.own);
            UpgradeHpButton.gameObject.SetActive(carData.own);

            var cfg = carCfgDic.GetCarCfg(carData.id);
            if (cfg != null)
            {
                SetUpgradeButton(gasOld, gasNew, gasPriceTxt, UpgradeGasButton, gasMax, cfg.gasCfgs, carData.gasLevel);
                SetUpgradeButton(hpOld, hpNew, hpPriceTxt, UpgradeHpButton, hpMax, cfg.hpCfgs, carData.hpLevel);
            }
        }
    }

    /// <summary>
    /// cfgs is indexed by level, and curLevel must lie inside it; target is the stat at that level,
    /// and the diamond field of the entry after the current one is the price of the next step.
    /// </summary>
    void SetUpgradeButton(TextMeshProUGUI curTxt, TextMeshProUGUI nextTxt, TextMeshProUGUI priceTxt, Button button, TextMeshProUGUI MaxObj, UpdateCfg[] cfgs, int curLevel)
    {
        // Example with 3 entries: at level 1 the button is active and the row shows cfgs[1].target
        // and cfgs[2].target at price cfgs[2].diamond; at level 2 there is no next entry, so the
        // button is disabled and only the MAX label with cfgs[2].target shows.
        button.interactable = curLevel + 1 < cfgs.Length;

        int curValue = cfgs[curLevel].target;

        if (curLevel + 1 < cfgs.Length)
        {
            int nextValue = cfgs[curLevel + 1].target;
            int price = cfgs[curLevel + 1].diamond;
            curTxt.text = curValue.ToString();
            nextTxt.text = nextValue.ToString();
            priceTxt.text = price.ToString();

            curTxt.gameObject.SetActive(true);
            nextTxt.gameObject.SetActive(true);
            priceTxt.gameObject.SetActive(true);
            MaxObj.gameObject.SetActive(false);
        }
        else
        {
            curTxt.gameObject.SetActive(false);
            nextTxt.gameObject.SetActive(false);
            priceTxt.gameObject.SetActive(false);
            MaxObj.gameObject.SetActive(true);
            MaxObj.text = curValue + " MAX";
        }

    }

    void OnUpgradeGasClick()
    {
        var cfg = carCfgDic.GetCarCfg(curCarData.id);
        if (DataStore.Instance.IsMoneyEnoughUpgradeGas(cfg))
        {
            DataStore.Instance.UpgradeGas(cfg);
            // Redraws both rows from curCarData after the purchase.
            OnInfoUpdate(curCarData);
            
            UpgradeGasButton.GetComponent<AudioSource>().PlayOneShot(clickClip);
        }else{
            gasPriceTxt.rectTransform.anchoredPosition = defaultGasAnchoPos;
            // Shakes horizontally for 0.5 s with strength 80, vibrato 10 and randomness 90, fading
            // out.
            gasPriceTxt.rectTransform.DOShakeAnchorPos(0.5f, Vector2.right * 80, 10, 90, false, true);
            UpgradeGasButton.GetComponent<AudioSource>().PlayOneShot(clickErrorClip);
        }
    }

    void OnUpgradeHpClick()
    {
        var cfg = carCfgDic.GetCarCfg(curCarData.id);
        if (DataStore.Instance.IsMoneyEnoughUpgradeHp(cfg))
        {
            DataStore.Instance.UpgradeHp(carCfgDic.GetCarCfg(curCarData.id));
            OnInfoUpdate(curCarData);
            
            UpgradeHpButton.GetComponent<AudioSource>().PlayOneShot(clickClip);
        }else{
            hpPriceTxt.rectTransform.anchoredPosition = defaultHpAnchoPos;
            hpPriceTxt.rectTransform.DOShakeAnchorPos(0.5f, Vector2.left * 80, 10, 90, false, true);
            UpgradeHpButton.GetComponent<AudioSource>().PlayOneShot(clickErrorClip);

        }
    }
}
