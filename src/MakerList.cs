/*
 * Returns to the default menu through MainManager when the home button is clicked, and does
 * nothing if no MainManager exists.
 */
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class MakerList : MonoBehaviour
{
    public Button homeBtn;

    void Start()
    {
      homeBtn.OnClickAsObservable().Subscribe(_ =>
      {
        if (MainManager.Instance != null)
        {
            MainManager.Instance.SwitchMenu(null);
        }
      }).AddTo(this);
    }

}
