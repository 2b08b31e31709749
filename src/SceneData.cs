using System.Collections.Generic;
using UnityEngine;

public class SceneData : MonoBehaviour
{
    public static SceneData instance;
    public string fromScene;
    //scene specific datatype. 1st is name of data, 2nd is value
    public Dictionary<string, Object> data;

    void Awake()
    {   //Just in case we haven't given it a reference yet
        // A duplicate from a reloaded scene destroys itself so only one instance survives.
        if (instance != null && instance != this)
        {   //The object already exists. Only one Instance is allowed
            Destroy(gameObject);
        }
        else instance = this;

        //Now indicate that we don't want this object to change despite the scene
        DontDestroyOnLoad(transform.gameObject);

        // Runs on every Awake, so a duplicate also gets an empty dictionary before it is
        // destroyed.
        data = new Dictionary<string, Object>();
    }
}
