/*
 * On click, asks Manager_Game to open the help page.
 */
using UnityEngine;

public class OpenHelpPage : MonoBehaviour 
{
    private void OnClick()
    {
        Manager_Game.OpenHelp();
    }
}
