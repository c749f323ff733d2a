/*
 * Base for objects that an ActorPooler resets through these hooks on rent and return.
 */
using UnityEngine;

public abstract class PoolableBase : MonoBehaviour
{
    public abstract void OnBeforeRent();

    public abstract void OnBeforeReturn();
}
