/*
 * Checks user input with regular expressions and length limits. Characters outside 0x00-0xFF count
 * double toward the limits.
 */
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

public class TextChecker
{
    public const string FullWidth = @"[^\x00-\xFF]";
    /// <summary>
    /// These patterns end in "*$" and match the whole input, so an empty string passes them.
    /// </summary>
    public const string AlphaNumeric = @"^[a-zA-Z0-9]*$";
    public const string Alphabetic = @"^[a-zA-Z]*$";
    public const string Digits = @"^[0-9]*$";
    public const string Emails = @"^([a-zA-Z0-9._%-]+@[a-zA-Z0-9.-]+\.[a-zA-Z]{2,4})*$";

    /// <summary>
    /// refer : http://forums.asp.net/t/1218454.aspx/1?Check+whether+a+string+is+pure+number
    /// </summary>
    public const string IPAddress = @"^((?:(?:25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\.){3}(?:25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?))*$";

    /// <summary>
    /// [\u4E00-\u9FA5] : 匹配全部中文字
    /// </summary>
    public const string Chinese = @"[\u4E00-\u9FA5]";

    public const string Account = @"^\w*$";

    /// <summary>
    /// 密碼檢查
    /// </summary>
    public const string Passwords = @"^\w*$";

    /// <summary>
    /// english,number and [\u4E00-\u9FA5]
    /// </summary>
    public const string Name = @"^[\u4E00-\u9FA5a-zA-Z0-9_]*$";

    public static bool Check(string input, string pattern, int minLength = 0, int maxLength = 0)
    {
        // Counts each character outside 0x00-0xFF twice: "ab漢" has length 3 plus 1, so 4.
        int fullWidthCount = Regex.Matches(input, FullWidth).Count;
        int strLength = input.Length + fullWidthCount;

        // A limit of 0 turns that bound off.
        if (minLength > 0 && strLength < minLength)
            return false;

        if (maxLength > 0 && strLength > maxLength)
            return false;

        return Regex.IsMatch(input, pattern);
    }

    public static bool CheckName(string input, int minLength = 0, int maxLength = 0)
    {
        // Counts bytes in Encoding.Default and doubles both limits, so maxLength 8 allows 16
        // bytes; empty input always fails.
        int byteCount = Encoding.Default.GetByteCount(input);

        minLength *= 2;
        maxLength *= 2;

        if (byteCount == 0 || (minLength > 0 && byteCount < minLength))
        {
            return false;
        }

        if (maxLength > 0 && byteCount > maxLength)
        {
            return false;
        }
        return true;
    }

	public static bool CheckSpecialChar(string input, string pattern)
	{
		// Returns true when the pattern is not found anywhere in the input.
		bool flag = !Regex.IsMatch(input, pattern);

		Debug.Log("Regex.IsMatch" + Regex.IsMatch(input, pattern));

		return flag;
	}
}
