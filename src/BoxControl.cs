using UnityEngine;

/// <summary>
/// Obstacle that scrolls in step with the background while the game is Running.
/// </summary>
public class BoxControl : MonoBehaviour
{
    public float speed = 2;
    public float x_limit = 10;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (GameManager._instance.gameState != GameState.Running) return;

        this.gameObject.transform.position += new Vector3(1, 0, 0) * speed * Time.deltaTime;
        // With a negative speed the box moves left and is destroyed once it passes x_limit, which
        // should therefore be left of the visible area.
        if (transform.position.x <= x_limit) Destroy(this.gameObject);
    }
}
