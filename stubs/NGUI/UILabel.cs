// Stand-in for NGUI 2.x: UILabel, a text widget (keeps its text; draws nothing).
public class UILabel : UIWidget {
	public string text = "";
}
