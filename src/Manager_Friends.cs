/*
 * Sets a static reference to this friends manager and registers it with the game manager under the
 * friend type once the component starts.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class Manager_Friends : MonoBehaviour
{
    public static Manager_Friends instance;
    public BBD_Friend friendObjectPrefab;
    private BBD_Friend[] friends;


    void Start()
    {
        // The static instance is assigned in Start, so code reading it before this component's
        // Start runs finds null.
        instance = this;
        Manager_Game.RegisterManager(Manager_Game.ManagerType.FRIEND, this);
    }

    #region FRIENDS



    void buildFriendsList()
    {
        List<BBD_Friend> friends = new List<BBD_Friend>();

          for (int i = 0; i < FSSave.Data.account.friends.Length; i++)
        {
            var friend = FSSave.Data.account.friends[i];
        }
    }


    #endregion
}
