using UniRx;
using UnityEngine;

public class SetColor : MonoBehaviour
{
    public Sprite[] pics;

    public IntReactiveProperty color = new IntReactiveProperty();

    // Start is called before the first frame update
    void Start()
    {
        var r = GetComponent<SpriteRenderer>();
        // color must index pics. The current value is applied as soon as this subscribes.
        this.color.Subscribe(c => r.sprite = pics[c])
                .AddTo(this);
    }
}
