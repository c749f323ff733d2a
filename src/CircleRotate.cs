/*
 * Spins the object around z at speed degrees per second, only while the game is in a level.
 */
using UnityEngine;

public class CircleRotate : MonoBehaviour {
    public GameStatus gameStatus;
    public float speed = 10f;
    Vector3 rotateAngle = new Vector3(0f, 0f, 0f);

    void Update() {
        if (gameStatus.gameState.Value == GameState.InLevel) {
            rotateAngle.z = speed * Time.deltaTime;
            transform.Rotate(rotateAngle);
        }
    }
}
