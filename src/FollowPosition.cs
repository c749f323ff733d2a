/*
 * Keeps this object's position equal to the shared PositionValue, applying the current value at
 * Start and every later change.
 */
using UniRx;
using UnityEngine;

//对象数据与控制数据
public class FollowPosition : MonoBehaviour
{
   
    public PositionValue posStream;

    void Start()
    {
        //绑定容器中的Position
        posStream.prop
            .Subscribe(p => transform.position = p)
            .AddTo(this);
    }
}
