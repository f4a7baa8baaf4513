/*
 * Scrolls the background sprite along x and, after a set number of wraps, spawns the finish object
 * once. Each time the sprite passes -bg_width it jumps forward two widths and repeatTime drops by
 * one. When repeatTime reaches zero, FinishItemBorn places the finish object and clears
 * GameManager's canBornBox so no more boxes spawn.
 */
using System;
using UnityEngine;

//背景滚动控制
public class BackgroundControl : MonoBehaviour
{
    public float speed = 2;       //速度
    public float bg_width = 10;   //背景宽度
    public Sprite[] bgs;          //背景图片集合

    public int repeatTime = 2;    // 除了初始的背景外，将重复出现背景的次数

    public GameObject finishObj;    // 鲤鱼龙门的物体

    float scrollX = 0f;
    private bool hasFinishItem = false;

    void Start()
    {
        
        //每次随机选区一张作为背景图片
        Sprite bg = bgs[UnityEngine.Random.Range(0, bgs.Length)];
        this.GetComponent<SpriteRenderer>().sprite = bg;

    }

    // Update is called once per frame
    void Update()
    {
        if(GameManager._instance.gameState != GameState.Running) return;

        this.gameObject.transform.position += new Vector3(1, 0, 0) * speed * Time.deltaTime;

        Debug.Log("this.gameObject.transform.position.x:" + this.gameObject.transform.position.x.ToString() + "|| repeatTime:" + repeatTime.ToString());

        // 判断鲤鱼龙门是否要出现
        if(repeatTime == 0 && !hasFinishItem) {
            FinishItemBorn();
        }

        // Example with bg_width 10: at x = -10.1 the sprite moves to 9.9, keeping the overshoot,
        // and one repeat is used up.
        if (this.gameObject.transform.position.x <= -bg_width)
        {
            this.gameObject.transform.position = new Vector3(transform.position.x + 2 * bg_width, transform.position.y, transform.position.z);
            this.repeatTime--;

        }
    }

    void FinishItemBorn() {
        // The finish object is placed at world x = bg_width and parented to this background, so it
        // scrolls with it; hasFinishItem stops a second spawn.
        Vector3 tPosition = new Vector3(this.bg_width, 0, finishObj.transform.position.z);
        Instantiate(finishObj, tPosition, finishObj.transform.rotation, this.gameObject.transform);
        this.hasFinishItem = true;

        GameManager._instance.canBornBox = false;
    }
}
