/*
 * Draws an immediate-mode player picker inside a 512×320 group centred on screen, so ShowSelector
 * only works during an OnGUI pass. The list view reloads saved players and draws one 64-pixel row
 * per player, plus a row for any shortfall. View opens a card for that player, where
 * SelectButton's Select adds them once to playersSelected. One pick for a one-player game loads
 * Stars, three picks switch to "3v3", and Cancel leaves the card or returns to "court" and clears
 * the picks.
 */
using UnityEngine;
using System.Collections;

public class PlayerSelector : MonoBehaviour
{

    public GUISkin skin;
    public Texture starColor;
    public Texture starGray;
    public Texture blueButton;
    public Texture redButton;
    public Texture rowBackground;

    private bool selector = false;
    private FSPlayer currentPlayer;
    private ArrayList players;
    private ArrayList playersSelected = new ArrayList();
    private int showingCard;
    /// <summary>
    /// The centred rectangle is fixed when the component is created; a 1280×720 screen gives x
    /// 384–896 and y 200–520.
    /// </summary>
    private Rect showRect = Rect.MinMaxRect(Screen.width / 2 - (512 / 2), Screen.height / 2 - (320 / 2), Screen.width / 2 - (512 / 2) + 512, Screen.height / 2 - (320 / 2) + 320);
    private int playerCount = 1;

    void ShowSelector(int numPlayerNeed)
    {
        GUI.depth = 1;

        GUI.BeginGroup(showRect);

        int line = 0;
        int real = 0;

        if (showingCard == 0)
        {

            // Reloaded from the save on each GUI call, so the list follows the current saves.
            players = FSSave.GetPlayers();
            foreach (FSPlayer player in players)
            {

                //background for each colum
                GUI.Box(Rect.MinMaxRect(0, 0 + (64 * line), 512, 0 + (64 * line) + 64), string.Empty, skin.box);

                //players name
                GUI.Label(Rect.MinMaxRect(0, 0 + (64 * line), 208, 0 + (64 * line) + 64), player.GetName(), skin.label);

                //the stars for the player
                int show = 0;
                // One coloured star is drawn per player, then grey stars fill up to five.
                for (int i = 0; i < 1; i++)
                {
                    GUI.DrawTexture(Rect.MinMaxRect(208 + (32 * i), 0 + (64 * line) + 8, 208 + (32 * i) + 32, 0 + (64 * line) + 8 + 32), starColor);
                    show++;
                }

                for (int i = show; i < 5; i++)
                {
                    GUI.DrawTexture(Rect.MinMaxRect(208 + (32 * i), 0 + (64 * line) + 8, 208 + (32 * i) + 32, 0 + (64 * line) + 8 + 32), starGray);
                }


                //view button
                if (GUI.Button(Rect.MinMaxRect(384, 0 + (64 * line) + 16, 384 + 92, 0 + (64 * line) + 16 + 32), blueButton, GUIStyle.none))
                {
                    // View switches to card mode for this player, and selector makes SelectButton
                    // draw Select.
                    selector = true;
                    showingCard = 1;
                    currentPlayer = player;
                }



                //text for view
                skin.label.normal.textColor = Color.white;
                GUI.Label(Rect.MinMaxRect(384, 0 + (64 * line) + 7, 384 + 92, 0 + (64 * line) + 7 + 48), "View", skin.label);

                //show the select button
                SelectButton();


                line++;
                real++;
            }

            //need more players
            if (line < numPlayerNeed)
            {
                // With fewer players saved than needed, one row states the gap; 1 saved of 3
                // needed reads "2 more".
                GUI.Box(Rect.MinMaxRect(0, 0 + (64 * line), 512, 0 + (64 * line) + 64), string.Empty, skin.box);

                GUI.Label(Rect.MinMaxRect(0, 0 + (64 * line), 512, 0 + (64 * line) + 64), "You need " + (numPlayerNeed - line) + " more players! Recruit some more.", skin.label);

                line++;
            }
        }
        else
        {
            SelectButton();
        }

        //cancel button
        if (GUI.Button(Rect.MinMaxRect(384, 0 + (64 * line) + 8, 512, 0 + (64 * line) + 8 + 32), redButton, GUIStyle.none))
        {
            // In card view Cancel just returns to the list; in the list it switches the UI to
            // court and drops all picks.
            if (showingCard == 1)
            {
                selector = false;
                showingCard = 0;
            }
            else
            {
                GetComponent("uiController").SendMessage("SetState", "court");
                playersSelected.Clear();
            }
        }

        //reset white
        skin.label.normal.textColor = Color.white;

        //text for cancel
        GUI.Label(Rect.MinMaxRect(384, 0 + (64 * line) + 2, 512, 0 + (64 * line) + 2 + 48), "Cancel", skin.label);


        //reset black
        skin.label.normal.textColor = Color.black;
        // Completion is checked on every call. One pick for a one-player game loads Stars, and
        // three for a three-player game resets to the list and switches to 3v3.
        if (playersSelected.Count == 1 && numPlayerNeed == 1)
        {
            GetComponent("uiController").SendMessage("SetState", "main");
            Application.LoadLevel("Stars");
        }
        else if (playersSelected.Count == 3 && numPlayerNeed == 3)
        {
            showingCard = 0;
            GetComponent("uiController").SendMessage("SetState", "3v3");
        }


        GUI.EndGroup();

    }

    void SelectButton()
    {
        if (selector)
        {
            if (GUI.Button(Rect.MinMaxRect(384, 288, 512, 320), blueButton, GUIStyle.none))
            {
                selector = false;
                // Contains keeps a player from being picked twice.
                if (!playersSelected.Contains(currentPlayer))
                    playersSelected.Add(currentPlayer);
                showingCard = 0;
            }

            //text for select
            skin.label.normal.textColor = Color.white;
            GUI.Label(Rect.MinMaxRect(384, 282, 512, 282 + 48), "Select", skin.label);
        }
        skin.label.normal.textColor = Color.black;
    }
}
