using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class backMenu : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void back()
    {
        // The name must match a scene added to the build settings exactly.
        SceneManager.LoadScene("主场景");
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
