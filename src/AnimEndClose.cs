/*
 * Hides its own GameObject whenever OnEnd is called.
 */
using UnityEngine;

public class AnimEndClose : MonoBehaviour {
    public void OnEnd() {
        gameObject.SetActive(false);
    }
}
