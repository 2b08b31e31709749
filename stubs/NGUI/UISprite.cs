// Stand-in for NGUI 2.x: UISprite, a widget showing one named sprite of an atlas (keeps the names; draws nothing).
public class UISprite : UIWidget {
	public UIAtlas atlas;
	public string spriteName;
}
