/*
 * Drives one row of the court editor's category list. Setup links the row to a draggable camera
 * and its bounds, and makes a click send the category's enum value to the callback object. It also
 * picks the icon and display text for the category and shows a new tag when some part of that
 * category is unseen. Finally it alternates the row background and reparents the row under the
 * bounds transform. Locking toggles only the lock sprite and the collider.
 */
using UnityEngine;

public class EditorCategory : MonoBehaviour 
{
	public UILabel displayName;
	public UISprite partIcon;
	public UISprite bgSprite;
	
	public bool isLocked = false;
	public UISprite lockSprite;
	public GameObject newTag;
	
	// Use this for initialization
	void Start () 
	{
		SetLocked( isLocked );
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
	
	/// <summary>
	/// Locks or unlocks this category.
	/// </summary>
	/// <param name='lockIt'>
	/// If set to <c>true</c> lock it.
	/// </param>
	public void SetLocked( bool lockIt )
	{
		// The icon and label stay visible; only the lock sprite and clickability change.
		lockSprite.enabled = lockIt;
		this.GetComponent<Collider>().enabled = !lockIt;
	}
	
	/// <summary>
	/// Setup the specified moveTarget, bounds, callback, category, row and editor.
	/// </summary>
	/// <param name='moveTarget'>
	/// The UIDrag Camera.
	/// </param>
	/// <param name='bounds'>
	/// The UIDrag Camera Bounds.
	/// </param>
	/// <param name='callback'>
	/// The callback.
	/// </param>
	/// <param name='category'>
	/// Category.
	/// </param>
	/// <param name='row'>
	/// Which row the category is in.
	/// </param>
	/// <param name='editor'>
	/// The CourtEditor.
	/// </param>
	public void Setup( Transform moveTarget, Transform bounds, GameObject callback, CourtEditor.PartCategory category, int row, EditorPart[] parts, CourtEditor editor )
	{
		UIDragCamera drag = this.gameObject.GetComponent<UIDragCamera>();
		drag.target = moveTarget.GetComponent<Camera>();
		drag.draggableCamera = moveTarget.GetComponent<UIDraggableCamera>();
		// The bounds transform is the root for the camera's drag limits. At the end of Setup this
		// row is parented under that same transform.
		drag.draggableCamera.rootForBounds = bounds;
		
		this.gameObject.GetComponent<UISendIntMessageOnClick>().target = callback;
		// The callback receives the category as its integer enum value.
		this.gameObject.GetComponent<UISendIntMessageOnClick>().valueToSend = (int)category;
		partIcon.spriteName = GetIconName( category );
		displayName.text = GetDisplayName( category );
		newTag.SetActiveRecursively( CheckNew(parts, category, editor ) );
		// Even rows, row 0 included, get the medium gray bar and odd rows get the light gray one.
		if( row % 2 == 0 )
			bgSprite.spriteName = "Bar Medium Gray Large";
		else
			bgSprite.spriteName = "Bar Light Gray Large";

		
		this.transform.parent = bounds;
	}
	
	#region HELPERS
	private string GetDisplayName( CourtEditor.PartCategory cat )
	{
		// Categories without a case fall through to the placeholder text in default.
		switch( cat )
		{
			case CourtEditor.PartCategory.BACKBOARD:
			{
				return "BACKBOARDS";
			}
			case CourtEditor.PartCategory.BENCH:
			{
				return "SEATING";	
			}
			case CourtEditor.PartCategory.COURT:
			{
				return "COURTS";	
			}
			case CourtEditor.PartCategory.COURT_LINES:
			{
				return "COURT LINES";	
			}
			case CourtEditor.PartCategory.FENCE:
			{
				return "FENCES";
			}
			case CourtEditor.PartCategory.FOUNTAINS:
			{
				return "FOUNTAINS";
			}
			case CourtEditor.PartCategory.HOOPS:
			{
				return "HOOPS";	
			}
			case CourtEditor.PartCategory.LIGHTS:
			{
				return "LIGHTS";	
			}
			case CourtEditor.PartCategory.NET:
			{
				return "NETS";	
			}
			case CourtEditor.PartCategory.SCOREBOARD:
			{
				return "SCOREBOARDS";	
			}
			case CourtEditor.PartCategory.WATER:
			{
				return "WATER";	
			}
			case CourtEditor.PartCategory.BALLS:
			{
				return "BALLS";	
			}

			default:
				return "THAT'S NOT WHAT'S UP";
		}
	}
	
	private string GetIconName( CourtEditor.PartCategory cat )
	{
		switch( cat )
		{
			case CourtEditor.PartCategory.BACKBOARD:
			{
				return "Backboard Category";
			}
			case CourtEditor.PartCategory.BENCH:
			{
				return "Bleacher Category";	
			}
			case CourtEditor.PartCategory.COURT:
			{
				return "Court Category";	
			}
			case CourtEditor.PartCategory.COURT_LINES:
			{
				return "CourtLines Catagory";	
			}
			case CourtEditor.PartCategory.FENCE:
			{
				return "Fence Category";
			}
			case CourtEditor.PartCategory.FOUNTAINS:
			{
				return "Fountain Category";
			}
			// HOOPS reuses the net icon, and WATER below reuses the fountain icon.
			case CourtEditor.PartCategory.HOOPS:
			{
				return "Net Category";	
			}
			case CourtEditor.PartCategory.LIGHTS:
			{
				return "Light Category";	
			}
			case CourtEditor.PartCategory.NET:
			{
				return "Net Category";	
			}
			case CourtEditor.PartCategory.SCOREBOARD:
			{
				return "Score Board Category";	
			}
			case CourtEditor.PartCategory.WATER:
			{
				return "Fountain Category";	
			}
			case CourtEditor.PartCategory.BALLS:
			{
				return "Ball Category";	
			}
			default:
				return    "THAT'S NOT WHAT'S UP";
		}
	}
	/// <summary>
	/// Returns true at the first part of the given category whose key has not been seen. The key is
	/// the stable hash of the editor's base name, the court name and the part name joined together,
	/// so the same part on two courts is tracked separately. An empty array, or a category with no
	/// parts, returns false.
	/// </summary>
	private bool CheckNew( EditorPart[] parts, CourtEditor.PartCategory cat, CourtEditor editor )
	{
		foreach( EditorPart part in parts )
		{
			if( part.category == cat )
			{
				string realName = editor.GetBaseName() + editor.courtName + part.partName;
				
				if( !FSSave.CheckSeenPart( realName.StableHashCode() ) )
					return true;
			}
		}
		
		return false;
	}
	#endregion
}
