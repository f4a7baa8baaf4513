using UnityEngine;
using Random = UnityEngine.Random;

public class EF_WaterWaveContrl : MonoBehaviour
{
    //水波特效的纹理
    public Texture[] textures;
    int index = 0;
    Material material;

    // Start is called before the first frame update
    void Start()
    {
        // Reading .material gives this renderer its own material instance.
        material = this.GetComponent<MeshRenderer>().material;

        // 设定每隔0.1秒换一张纹理
        InvokeRepeating("ChangeTextrue", 0, 0.1f);
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Steps through the textures in a loop; with index 0, 1, 2 and three textures, the modulo
    /// wraps it back to 0.
    /// </summary>
    void ChangeTextrue() {
        material.mainTexture = textures[index];
        index = (index + 1) % textures.Length;
    }
}
