/*
 * Lets the player browse the configured cars, buy them and see each car's model, price and upgrade
 * panel. Start restores the index of the saved current car. Every later change of currentCarIndex
 * goes through OnCurrentIndexChange, which shows the matching model, toggles the buy and start
 * buttons, feeds CarUpgradeUI and saves an owned car as current. The arrow buttons step the index
 * with wraparound, and a purchase runs the same refresh by hand.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;
using TMPro;
using System;
using UniRx;
using DG.Tweening;

public class CarSelectUI : MonoBehaviour
{
    public CarCfgDic carCfgDic;
    public Button leftButton;
    public Button rightButton;
    public Button BuyButton;
    public CarUpgradeUI carUpgrade;
    public TextMeshProUGUI carPrice;
    public Button startButton;
    public AudioClip clickClip;
    public AudioClip clickErrorClip;

    public Transform carModelParent;
    /// <summary>
    /// Index into carCfgDic.cars; the children of carModelParent must be in the same order, since
    /// child i is shown for index i.
    /// </summary>
    public IntReactiveProperty currentCarIndex = new IntReactiveProperty();
    public ReactiveProperty<CarCfg> currentCarCfg = new ReactiveProperty<CarCfg>();

    GameObject[] carModels;
    Vector2 defaultAnchoPos;
    void Awake()
    {
        carModels = new GameObject[carModelParent.childCount];
        for (int i = 0; i < carModelParent.childCount; i++)
        {
            carModels[i] = carModelParent.GetChild(i).gameObject;
        }

        defaultAnchoPos = carPrice.rectTransform.anchoredPosition;
    }


    public void Start()
    {
        currentCarIndex.Value = carCfgDic.GetIndex(DataStore.Instance.currentCarId.Value);

        // A ReactiveProperty pushes its current value on subscribe, so the restored car is
        // displayed right away.
        currentCarIndex.Subscribe(ind => OnCurrentIndexChange(ind)).AddTo(this);

        // Replaces the field's initial property with one derived from the index, clamped so an
        // out-of-range index still maps to a real config.
        currentCarCfg = currentCarIndex.Select(id => Mathf.Clamp(id, 0, carCfgDic.cars.Length - 1)).Select(id => carCfgDic.cars[id]).ToReactiveProperty();

        // ThrottleFirstFrame(10) accepts a click and ignores further clicks for the next 10
        // frames.
        leftButton.OnClickAsObservable().ThrottleFirstFrame(10).Subscribe(_ => OnLeftClick()).AddTo(this);
        rightButton.OnClickAsObservable().ThrottleFirstFrame(10).Subscribe(_ => OnRightClick()).AddTo(this);
        BuyButton.OnClickAsObservable().ThrottleFirstFrame(10).Subscribe(_ => OnBuyClick()).AddTo(this);
    }

    void OnCurrentIndexChange(int ind)
    {
        int id = carCfgDic.cars[ind].id;
        var data = DataStore.Instance.GetCarData(id);
        if (data != null)
        {
            BuyButton.gameObject.SetActive(!data.own);
            startButton.interactable = data.own;
            
            carUpgrade.SetCarData(data);
            
            // Only owned cars become the saved current car; browsing an unowned one keeps the
            // previous selection.
            if (data.own)
            {
                DataStore.Instance.currentCarId.Value = data.id;
            }
            var cfg = carCfgDic.GetCarCfg(id);
            if (cfg != null)
            {
                carPrice.text = cfg.price.ToString();
            }

        }
        for (int i = 0; i < carModels.Length; i++)
        {
            carModels[i].SetActive(i == ind);
        }
    }

    void OnDisable()
    {
        startButton.interactable = true;
    }

    void OnLeftClick()
    {

        int nextId = currentCarIndex.Value - 1;
        // Wraps backwards: with 5 cars, index 0 becomes -1 + 5 = 4.
        if (nextId < 0)
        {
            nextId += carCfgDic.cars.Length;
        }
        currentCarIndex.Value = nextId;
    }

    void OnRightClick()
    {

        // Wraps forwards: with 5 cars, index 4 becomes 5 % 5 = 0.
        int nextId = (currentCarIndex.Value + 1) % carCfgDic.cars.Length;
        currentCarIndex.Value = nextId;
    }



    void OnBuyClick()
    {
        if (DataStore.Instance.IsMoneyEnoughBuyCar(currentCarCfg.Value))
        {
            DataStore.Instance.BuyCar(currentCarCfg.Value);
            // The index did not change, so the property would not notify; the refresh is called
            // directly to hide the buy button and enable start.
            OnCurrentIndexChange(currentCarIndex.Value);

            BuyButton.GetComponent<AudioSource>().PlayOneShot(clickClip);
        }
        else
        {
            // Resetting to the rest position first makes a repeated shake start from the same
            // spot.
            carPrice.rectTransform.anchoredPosition = defaultAnchoPos;
            carPrice.rectTransform.DOShakeAnchorPos(0.5f, Vector2.right * 80, 10, 90, false, true);
            BuyButton.GetComponent<AudioSource>().PlayOneShot(clickErrorClip);
        }
    }
}
