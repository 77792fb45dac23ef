using UnityEngine;

public class openHelp : MonoBehaviour
{
    public GameObject help;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// This shows or hides the help object and changes nothing else.
    /// </summary>
    public void open() {
        help.SetActive(true);
    }

    public void close() {
        help.SetActive(false);
    }
}
