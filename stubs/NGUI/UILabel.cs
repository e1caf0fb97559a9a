// Stand-in for the NGUI asset: UILabel, a widget showing text.
public class UILabel : UIWidget
{
	public string text = "";
}
