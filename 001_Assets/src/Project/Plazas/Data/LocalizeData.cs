/*
 * Two plain records each pair an object path with either a message number or literal display text.
 */
using UnityEngine;

public class LocalizeLabelData
{
    public string objPath;
    public int msgNo;                     // メッセージリソースのラベル

    /// <summary>
    /// The empty constructor leaves objPath null and msgNo zero.
    /// </summary>
    public LocalizeLabelData() {}

    public LocalizeLabelData(string objPath, int msgNo)
    {
        this.objPath = objPath;
        this.msgNo = msgNo;
    }
}

public class LocalizeTextData
{
    public string objPath;
    public string text;

    public LocalizeTextData() { }

    public LocalizeTextData(string objPath, string text)
    {
        this.objPath = objPath;
        this.text = text;
    }
}
