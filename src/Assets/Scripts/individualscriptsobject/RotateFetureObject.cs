using UnityEngine;

public class RotateGameObject : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        // Scaling by deltaTime gives 30 degrees per second about Z, whatever the frame rate.
        this.gameObject.transform.Rotate(new Vector3(0, 0, 30) * Time.deltaTime);
    }
}
