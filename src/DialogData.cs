/*
 * Serializable record for one tutorial dialog line: its text in three languages, facial
 * expression, box style and whether the character is shown.
 */
using UnityEngine;

[System.Serializable]
public class DialogData 
{
    public string content_en;
    public string content_zh_t;
    public string content_zh_s;

	public FacialExpressionType facialExpression;
	public DialogBoxType boxStyle;

	public bool isCharacterVisible = true;
}
