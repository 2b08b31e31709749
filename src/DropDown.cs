/*
 * Runs a drop-down list. At start it builds one grid row per option, wires each row's click to
 * send its index to SelectItem, and then hides the list. Expanding fills the background panel in
 * proportion to the option count and can collapse the other drop-downs in its group. Selecting an
 * item updates the label, messages a callback target by function name, and collapses the list.
 */
using UnityEngine;

public class DropDown : MonoBehaviour 
{
	public int maxOptions = 1;
	public UILabel dropDownLabel;
	public string[] options;
	public UIFilledSprite bgPanel;
	public GridInstantiater grid;
	public Transform callbackTarget;
	public string callbackFunction;
	public DropDown[] groupedDropDowns;
	
	private int selectedItem;
	
	public int SelectedItem
	{
		get { return selectedItem; }
		set { selectedItem = value; }
	}
	private bool expanded;
	public bool retractOthers = true;
	// Use this for initialization
	void Start () 
	{
		SetUpOptions();
		bgPanel.fillAmount = 0f;
		grid.parentTrans.gameObject.SetActiveRecursively(false);
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
	
	
	public void ExpandDropdown( bool expand )
	{
		expanded = expand;
		if( expanded )
		{
			// The fill is the option count divided by maxOptions, clamped to 0..1. For example, 3
			// options with maxOptions 4 fills 0.75, while 6 options fills the whole panel.
			bgPanel.fillAmount = Mathf.Clamp01((float)options.Length / this.maxOptions );
			grid.parentTrans.gameObject.SetActiveRecursively(true);
			if( retractOthers && groupedDropDowns.Length > 0 )
			{
				for( int i = 0; i < groupedDropDowns.Length; i++ )
				{
					groupedDropDowns[i].ExpandDropdown( false );
				}
			}
		}
		else
		{
			bgPanel.fillAmount = 0f;	
			grid.parentTrans.gameObject.SetActiveRecursively(false);
		}
	}
	
	public void ToggleExpand()
	{
		ExpandDropdown( !expanded );
	}
	
	/// <summary>
	/// Selects a dropdown item
	/// </summary>
	public void SelectItem( int item )
	{
		selectedItem = item;
		dropDownLabel.text = options[ selectedItem ];
		
		//Send message
		if( callbackTarget )
		{
			// The message carries no value, so the receiver has to read SelectedItem to learn the
			// choice.
			callbackTarget.gameObject.SendMessage( callbackFunction, SendMessageOptions.DontRequireReceiver );
		}
		
		ExpandDropdown( false );
	}
	
	/// <summary>
	/// Sets up the options in the drop down.
	/// </summary>
	private void SetUpOptions()
	{
		grid.InstantiateElements( options.Length );
		for(int i = 0; i < options.Length; i++ )
		{
			// Each grid instance must hold both a UILabel and a UISendIntMessageOnClick among its
			// children.
			grid.GridInstances[i].GetComponentInChildren<UILabel>().text = options[i];
			
			UISendIntMessageOnClick intMessageClick =  grid.GridInstances[i].GetComponentInChildren<UISendIntMessageOnClick>();
			intMessageClick.valueToSend = i;
			intMessageClick.functionName = "SelectItem";
			intMessageClick.target = gameObject;
		}
	}
}
