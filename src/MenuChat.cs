/*
 * Chat window for one friend at a time. Setup points it at a friend's chat id and refills the text
 * list from the chat manager's log. OnSubmit sends the typed line through Manager_Chat and echoes
 * it locally, and OnRecieveMessage appends incoming lines under the friend's displayed name.
 */
using UnityEngine;

public class MenuChat : UI_Element {
    public Manager_Chat cManager;

    public UILabel playerName;
    public UIInput input;
    public UITextList textList;

    /// <summary>
    /// Chat id of the current friend, taken from FSAccount.xmppNode; it is empty after cancel,
    /// which lets the next Setup open the window.
    /// </summary>
    public string playerID;
    public bool isActive;

    /// <summary>
    /// NGUI colour markup: a bracketed hex RGB code starts the colour and "[-]" ends it.
    /// </summary>
    public string userColorCode = "[FFFFFF]";
    public string otherColorCode = "[FFF000]";


    public override UI_ElementTypes UI_ElementType {
        get {
            return UI_ElementTypes.MENU_CHAT;
        }
    }

    public override void PressedCancel() {
        isActive = false;
        playerID = string.Empty;
        DisplayUIElement(false);
    }

    void OnSubmit() {
        // Empty input is neither sent nor shown.
        if(input.text == string.Empty) {
            return;
        }

        Debug.Log("MenuChat: Sending message to " + playerID + ", " + input.text);

        cManager.OnMessageSend(playerID, input.text);
        string s = userColorCode + "You: " + input.text + "[-]";
        // Clearing the field and selecting it again keeps focus for the next message.
        input.text = string.Empty;
        
        s = Sanitize(s);
        textList.Add(s);
        input.selected = true;
    }

    public void OnRecieveMessage(string message) {
        string s = otherColorCode + this.playerName.text + ": " + message + "[-]";
        s = Sanitize(s);
        textList.Add(s);
    }

    public void Setup(FSAccount account, string initialText) {
        string name = account.name;
        string chatId = account.xmppNode;


        // Falls back to the game-wide chat manager when none is assigned.
        if(cManager == null) {
            cManager = Manager_Game.cManager;
        }

        Debug.Log("MenuChat: Setup");
        Debug.Log("{" + chatId + "} ?= {" + playerID + "}");
        Debug.Log((playerID==null));
        Debug.Log(playerID != null && playerID.Equals(string.Empty));
        // The window opens only when no chat is set (none yet, or the last one was cancelled) or the
        // same friend is chosen again; Setup for a different friend still replaces the contents.
        if(playerID == null || playerID.Equals(string.Empty) || chatId.Equals(playerID)) {
            Debug.Log("Display");
            DisplayUIElement(true);
        }

        playerID = chatId;
        playerName.text = name;
        textList.Clear();

        Manager_Chat.ChatLog log = cManager.GetChatLog(account);
        if(log != null) {
            Debug.Log("Chat log found!");
            foreach(Manager_Chat.ChatLogEntry e in log.entries) {
                Debug.Log("Adding Chat: " + e.user + " - " + e.message);
                // Log entries are added as "user - message", without colour codes and without
                // Sanitize.
                textList.Add(e.user + " - " + e.message);
            }
        }

        // initialText must not be null, since Equals is called on it; an empty string adds
        // nothing.
        if(!initialText.Equals(string.Empty)) {
            textList.Add(initialText);
        }

        isActive = true;
    }
    /// <summary>
    /// Removes every backslash from the line before it is added to the list.
    /// </summary>
    private string Sanitize (string s) {
        return s.Replace("\\", string.Empty);
    }
}
