/*
 * Keeps inactive instances of a prefab on a stack for reuse. Rent pops one, or instantiates under
 * parent when none is left, and activates it; Return deactivates it and pushes it back.
 * ActorPooler forwards the rent and return hooks to the instance itself, so pooled objects reset
 * their own state. PreloadAsync fills the stack ahead of time over several frames.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

public class ObjectPooler<T> where T : Component
{
    readonly T prefab;
    readonly Transform parent;
    readonly Stack<T> pool = new Stack<T>();

    public ObjectPooler(T prefab, Transform parent = null)
    {
        this.prefab = prefab;
        this.parent = parent;
    }

    public T Rent()
    {
        T instance = null;
        // a scene load destroys pooled instances while the pool lives on
        while (instance == null && pool.Count > 0)
        {
            instance = pool.Pop();
        }
        if (instance == null)
        {
            instance = UnityEngine.Object.Instantiate(prefab, parent);
        }
        // The hook runs while the instance is still inactive, so it is reset before it appears.
        OnBeforeRent(instance);
        instance.gameObject.SetActive(true);
        return instance;
    }

    public void Return(T instance)
    {
        OnBeforeReturn(instance);
        instance.gameObject.SetActive(false);
        pool.Push(instance);
    }

    protected virtual void OnBeforeRent(T instance)
    {
    }

    protected virtual void OnBeforeReturn(T instance)
    {
    }

    public IObservable<Unit> PreloadAsync(int count, int perFrame)
    {
        return Observable.FromCoroutine(() => Preload(count, perFrame));
    }

    IEnumerator Preload(int count, int perFrame)
    {
        while (pool.Count < count)
        {
            // At most perFrame instances are made before yielding a frame, and instances already
            // in the stack count toward the total; with count 3 and perFrame 1, the pool fills
            // over three frames.
            for (int i = 0; i < perFrame && pool.Count < count; i++)
            {
                var instance = UnityEngine.Object.Instantiate(prefab, parent);
                instance.gameObject.SetActive(false);
                pool.Push(instance);
            }
            yield return null;
        }
    }
}

public class ActorPooler<T> : ObjectPooler<T> where T : PoolableBase
{
    public ActorPooler(T prefab, Transform parent = null) : base(prefab, parent)
    {
    }

    protected override void OnBeforeRent(T instance)
    {
        instance.OnBeforeRent();
    }

    protected override void OnBeforeReturn(T instance)
    {
        instance.OnBeforeReturn();
    }
}
