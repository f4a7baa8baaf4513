/*
 * Drives the player fish. A tap outside UI sets an upward velocity and plays the fly sound, and
 * the fish's tilt follows its vertical velocity. A collision with anything other than the top edge
 * ends the game by writing GameManager's state.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class FishControl : MonoBehaviour
{
    public float Force = 3;
    public float MaxAngle = 20;
    Rigidbody2D rBody;

    public AudioSource fly;

    void Start()
    {
        rBody = this.GetComponent<Rigidbody2D>();
    }

    // Update is called once per frame
    void Update()
    {
        // Putting the body to sleep outside Running freezes physics during Ready, Pause and the
        // end screens.
        if (GameManager._instance.gameState == GameState.Running) rBody.WakeUp();
        else rBody.Sleep();

        if (GameManager._instance.gameState != GameState.Running) return;
        
        if (Input.GetMouseButtonDown(0) && !EventSystem.current.IsPointerOverGameObject()) {
            rBody.velocity = new Vector2(0, Force);

            if(fly != null) {
                fly.Play();
            }
        }

        Vector3 t = transform.eulerAngles;
        // Tilt adds the vertical velocity each frame, is then wrapped from Unity's 0–360 range
        // into -180..180 and clamped; for example z 350 with vy -2 gives 348, then 168, then -12.
        t.z += rBody.velocity.y;
        t.z -= 180f;
        if (t.z > 0) t.z -= 180f;
        else t.z += 180f;
        t.z = Mathf.Clamp(t.z, -MaxAngle, MaxAngle);
        transform.eulerAngles = t;
    }

    void OnCollisionEnter2D(Collision2D collision) {
        if (collision.gameObject.CompareTag("TopEdge")) return;
        // 碰上终点物体即到达终点
        if (collision.gameObject.CompareTag("FinishItem")) {
            GameManager._instance.gameState = GameState.EndSuccess;
        }
        else GameManager._instance.gameState = GameState.EndFail;
    }

    void OnTriggerExit2D(Collider2D collision) {
    }
}
