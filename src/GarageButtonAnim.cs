/*
 * Plays the garage button's animation only when DataStore reports enough money to buy at least one
 * configured car, checked each time the object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using DG.Tweening;
public class GarageButtonAnim : MonoBehaviour
{
public Animator anim;
public CarCfgDic carCfgDic;

    private void OnEnable()
    {
      anim.enabled = IsCanBuyCar();
    }

    bool IsCanBuyCar()
    {

      for (int i = 0; i < carCfgDic.cars.Length; i++)
      {
        var element = carCfgDic.cars[i];
        if (DataStore.Instance.IsMoneyEnoughBuyCar(element))
        {
          return true;
        }
      }
      return false;
    }


}
