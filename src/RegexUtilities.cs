/*
 * Checks only an email's rough shape: text, one @, text, a dot and more text, with no whitespace.
 */
using System.Text.RegularExpressions;

public class RegexUtilities
{
    public bool IsValidEmail(string email)
    {
        if (string.IsNullOrEmpty(email))
            return false;
        return Regex.IsMatch(email, @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
    }
}
