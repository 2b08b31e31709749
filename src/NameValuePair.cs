/*
 * Shows one row by writing a name and a value to their two labels.
 */
using UnityEngine;

public class NameValuePair : MonoBehaviour 
{
    public UILabel nameLabel;
    public UILabel valueLabel;

    public void SetNameValue( string nameText, string valueText )
    {
        nameLabel.text = nameText;
        valueLabel.text = valueText;
    }
}
