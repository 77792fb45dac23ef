using UnityEngine;
using UnityEngine.SceneManagement;
public class enterGame : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    /// <summary>
    /// Each scene name must match a scene added to the build settings exactly.
    /// </summary>
    public void enterdaogangan()
    {
        SceneManager.LoadScene("捣杆杆");
    }
    public void enteryitiaolong()
    {
        SceneManager.LoadScene("一条龙");
    }
    public void enterweidu()
    {
        SceneManager.LoadScene("围堵棋");
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
