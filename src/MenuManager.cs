/*
 * Menu scene controller. It switches between the main panel and the garage panel, starts the game
 * through MainManager, keeps the diamond count text current and maps the sound toggle to two
 * master volume levels. A static reference lets MainManager open the garage after loading.
 */
using TMPro;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

public class MenuManager : MonoBehaviour
{
    public static MenuManager menuManager;

    public GameObject menuObj;
    public GameObject GarageObj;

    public Button garageBtn;
    public Button homeBtn;
    public Button startBtn;
    public TextMeshProUGUI diamondAmout;

    public Toggle soundToggle;
    public Toggle optionToggle;

    public UnityEngine.Audio.AudioMixer mixer;

    float vol;

    /// <summary>
    /// Each button ignores further clicks for 1 second after one is handled.
    /// </summary>
    protected void Awake() {
        menuManager = this;

        garageBtn.OnClickAsObservable()
            .ThrottleFirst(System.TimeSpan.FromSeconds(1))
            .Subscribe(_ => OnGarageClick())
            .AddTo(this);
        
        homeBtn.OnClickAsObservable()
            .ThrottleFirst(System.TimeSpan.FromSeconds(1))
            .Subscribe(_ => OnHomeClick())
            .AddTo(this);

        startBtn.OnClickAsObservable()
            .ThrottleFirst(System.TimeSpan.FromSeconds(1))
            .Subscribe(_ => OnStartClick())
            .AddTo(this);
    }

    // Start is called before the first frame update
    void Start()
    {
        // The text shows the current amount at once and then follows every change.
        this.diamondAmout.text = DataStore.Instance.diamond.Value.ToString();
        DataStore.Instance.diamond.Subscribe( t => this.diamondAmout.text = t.ToString())
            .AddTo(this);

         // The toggle starts on when MasterVolume is 0 dB or more, matching the two levels that
         // OnSoundToggle sets.
         mixer.GetFloat("MasterVolume", out vol);
         soundToggle.isOn = vol >= 0;
        
        optionToggle.isOn = false;
    }

    /// <summary>
    /// This is public so MainManager can open the garage right after the menu scene loads.
    /// </summary>
    public void OnGarageClick()
    {
        menuObj.SetActive(false);
        GarageObj.SetActive(true);
    }

    void OnHomeClick()
    {
        menuObj.SetActive(true);
        GarageObj.SetActive(false);
    }

    public void OnStartClick()
    {
        MainManager.Instance.InitStart();
    }

    /// <summary>
    /// On sets MasterVolume to 0 dB, and off sets it to -80 dB.
    /// </summary>
    public void OnSoundToggle(bool on)
    {
        if (on) {
            mixer.SetFloat("MasterVolume", 0);
        } else {
            mixer.SetFloat("MasterVolume", -80);
        }
    }

    protected void OnDestroy() {
        if (MenuManager.menuManager != null) {
            menuManager = null;
        }
    }
}
