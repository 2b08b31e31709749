using UnityEngine;

public class BuyCashButton : MonoBehaviour 
{
    // Use this for initialization
    void Start ()
    {
         
    }
    
    // Update is called once per frame
    void Update ()
    {
     
    }
    
    private void OnClick ()
    {
        // Leaves full screen first, presumably so the purchase can be seen; in windowed mode it
        // does nothing.
        if (Screen.fullScreen)
        {
            Screen.SetResolution(1024, 768, false);
        }
    }

}
