/*
 * Holds the shared game state as a static singleton that the other scripts read. Each frame it
 * sets the dialog, buttons and text from that state and, while Running, spawns obstacle boxes on a
 * randomised timer. Button handlers move the state between Ready, Running, Pause and the end
 * states, and Finish and callAndroid call into the Android activity. Spawning halts once the
 * background clears canBornBox when the finish object appears.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    public float boxPos_x = 5, boxPos_y = 5, minPox_y = 5, maxPox_y = 5, deltaY = 1;
    public float timer = 0;
    public float randomTime = 2;
    public float minRandomTime = 0.5f, maxRandomTime = 1.5f;
    public GameObject[] boxObjs;
    public GameState gameState = GameState.Ready;
    public Image dialog;
    public Button backBtn;
    public Button startBtn;
    public Button goOnBtn;
    public Button endBtn;
    public Text contentText;
    public bool canBornBox = true;
    private string[] dialogContent = {
        "点击屏幕任意位置使鱼儿游动起来，避开一切危险，到达终点就是胜利！",
        "此时退出仍然会扣除您的放生次数，并导致放生失败，是否仍要退出？",
        "恭喜您，放生成功！",
        "真遗憾，放生失败!",
    };
    float lastBoxY = 0;
    /// <summary>
    /// Assigned in Start; the other scripts dereference it in their Update, so it is null until
    /// this object has started.
    /// </summary>
    public static GameManager _instance;

    // 为了在游戏打桩时调试
    public Text testText;

    AndroidJavaClass ajc;   //用于区寻找类
    AndroidJavaObject ajo;  //用于调用类
    

    void Start()
    {
        _instance = this;
        startBtn.gameObject.SetActive(true);
        _instance.canBornBox = true;

        // 取得jo和 上下文， 为与Android通讯做准备
        ajc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        // Fetches the current Unity activity so that Finish and callAndroid can invoke Java
        // methods on it by name.
        ajo = ajc.GetStatic<AndroidJavaObject>("currentActivity");
    }

    // Update is called once per frame
    void Update()
    {
        //更换对话框显示状态
        dialog.gameObject.SetActive(gameState != GameState.Running);
        startBtn.gameObject.SetActive(gameState == GameState.Ready);
        goOnBtn.gameObject.SetActive(gameState != GameState.Ready);
        endBtn.gameObject.SetActive(gameState != GameState.Ready);
        // IsActive reflects the SetActive call above in this same frame; in Ready the dialog is
        // shown, but Back stays usable so it can return to Android.
        backBtn.enabled = !dialog.IsActive() || gameState == GameState.Ready;

        //更改文本
        goOnBtn.transform.Find("Text").GetComponent<Text>().text = gameState == GameState.Pause ? "继续放生" : "再来一次";

        BackCheck();

        // Each non-Running state picks its dialog line; Running leaves the text as it was.
        if(gameState == GameState.Ready) {
            contentText.text = dialogContent[0];
        }
        else if(gameState == GameState.Pause) {
            contentText.text = dialogContent[1];
        }
        else if(gameState == GameState.EndSuccess) {
            contentText.text = dialogContent[2];
        }
        else if(gameState == GameState.EndFail) {
            contentText.text = dialogContent[3];
        }


        if (gameState != GameState.Running) return;

        timer += Time.deltaTime;
        // A box spawns only after the rolled interval has passed and while canBornBox is still
        // set.
        if(timer >= randomTime && canBornBox) {
            BoxBorn();
        }
    }

    void BoxBorn() {
        // Integer Range excludes its upper bound, so this gives 0 or 1; when it is 1 the height is
        // negated, e.g. with min 2 and max 4 a roll of 3 becomes -3.
        bool up = Random.Range(0,2) == 1;
        boxPos_y = Random.Range(minPox_y, maxPox_y);
        GameObject box = boxObjs[Random.Range(0, boxObjs.Length)];
        Vector3 tPosition = new Vector3(boxPos_x, up ? (-1) * boxPos_y : boxPos_y, box.transform.position.z);

        //生成正常方块
        Instantiate(box, tPosition, box.transform.rotation);

        // The next interval is rolled between minRandomTime and maxRandomTime (0.5 to 1.5 seconds
        // with the field defaults), and the timer restarts from zero.
        randomTime = Random.Range(minRandomTime, maxRandomTime);
        timer = 0;


    }



    /// <summary>
    /// 点击开始时的方法
    /// </summary>
    public void GameStart() {
        if (gameState == GameState.Running) return;
        dialog.gameObject.SetActive(false);
        gameState = GameState.Running;
        // Spawns the first box straight away instead of waiting for the timer.
        BoxBorn();
    }

    /// <summary>
    /// 继续游戏
    /// </summary>
    public void GoOn() {
        if(gameState == GameState.Pause) {
            Debug.Log("继续游戏");
            gameState = GameState.Running;
        }
        else {
            Debug.Log("重新开始");
            // Any state other than Pause restarts the game by reloading the scene, which rebuilds
            // every object and its state.
            SceneManager.LoadScene("flappybird");
        }
    }

    /// <summary>
    /// 放弃挑战 -> 给安卓传次数
    /// </summary>
    public void Finish() {
        ajo.Call("callFinish");
    }


    /// <summary>
    /// 返回按钮触发的方法
    /// </summary>
    public void Back() {
        // 若是开始界面：返回安卓
        if (gameState == GameState.Ready) {
            Finish();
        }

        // 若是游戏界面直接触发的 暂停界面，但不调用结算界面
        else if (!dialog.IsActive()) gameState = GameState.Pause;

    }

    /// <summary>
    /// 不通过“返回”而通过手机自带返回键
    /// </summary>
    void BackCheck() {
        // Android手机返回键，只能监听KeyCode.Escape
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // The device back key acts like Back during play: it pauses only while the dialog is
            // hidden and, unlike Back, never exits from the Ready screen.
            if(!dialog.IsActive()) gameState = GameState.Pause;
        }

    }


    /// <summary>
    /// 给Android传值
    /// </summary>
    public void callAndroid() {
        ajo.Call("callAndroid", "游戏状态：" + gameState.ToString());
    }

    /// <summary>
    /// 接收Android的值
    /// </summary>
    /// <param name="content">值</param>
    public void callUnity(string content) {
        // Shows the string passed in from the Android side in the debug text.
        this.testText.text = content;
    }

    

}
